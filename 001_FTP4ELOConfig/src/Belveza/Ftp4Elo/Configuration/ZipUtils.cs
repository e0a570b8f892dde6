using System;
using System.Collections.Generic;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Zips and unzips files and update packages. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public class ZipUtils
    {
        private const string Todo = "issue 7: FTP4ELOConfig: support tool, update check and JDK download";

        public FileShare FileShareMode { get; set; }

        public void ProcessFiles(string[] files, string zipFile, string basePath)
        {
            throw new NotImplementedException(Todo);
        }

        public bool IsAutoUpdatable(string zipFile)
        {
            throw new NotImplementedException(Todo);
        }

        public string UnzipFile(string zipFile)
        {
            throw new NotImplementedException(Todo);
        }

        public void UnzipFile(string zipFile, string targetDir)
        {
            throw new NotImplementedException(Todo);
        }

        public List<string> GetZipRootDirs(string zipFile)
        {
            throw new NotImplementedException(Todo);
        }
    }
}
