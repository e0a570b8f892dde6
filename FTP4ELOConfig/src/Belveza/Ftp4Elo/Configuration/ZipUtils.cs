using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Zips and unzips files and update packages.
    /// </summary>
    public class ZipUtils
    {
        private const string InstallerName = "UpdateInstaller.exe";

        /// <summary>
        /// How the files to zip are shared while read: ReadWrite reads log files the server still writes.
        /// </summary>
        public FileShare FileShareMode { get; set; } = FileShare.Read;

        /// <summary>
        /// Writes zipFile (replacing one that is there) with the files, each under its path below basePath, or under
        /// its name where basePath is null, with its time.
        /// </summary>
        public void ProcessFiles(string[] files, string zipFile, string basePath)
        {
            using (ZipArchive archive = new ZipArchive(File.Create(zipFile), ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    string name = basePath == null ? Path.GetFileName(file) : Path.GetFullPath(file).Substring(Path.GetFullPath(basePath).Length).TrimStart('\\', '/');
                    ZipArchiveEntry entry = archive.CreateEntry(name.Replace('\\', '/'));
                    entry.LastWriteTime = File.GetLastWriteTime(file);
                    using (Stream source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShareMode))
                    using (Stream target = entry.Open())
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the package holds its installer at its top.
        /// </summary>
        public bool IsAutoUpdatable(string zipFile)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                return archive.Entries.Any(e => string.Equals(e.FullName, InstallerName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Extracts the zip into a folder beside it named as the zip without extension, and gives that folder.
        /// </summary>
        public string UnzipFile(string zipFile)
        {
            string targetDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(zipFile)), Path.GetFileNameWithoutExtension(zipFile));
            UnzipFile(zipFile, targetDir);
            return targetDir;
        }

        /// <summary>
        /// Extracts the zip into the folder, replacing files already there.
        /// </summary>
        public void UnzipFile(string zipFile, string targetDir)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string path = Path.GetFullPath(Path.Combine(targetDir, entry.FullName.Replace('\\', '/')));
                    Directory.CreateDirectory(entry.Name.Length == 0 ? path : Path.GetDirectoryName(path));
                    if (entry.Name.Length > 0)
                        entry.ExtractToFile(path, true);
                }
            }
        }

        /// <summary>
        /// The names of the folders at the zip's top.
        /// </summary>
        public List<string> GetZipRootDirs(string zipFile)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                return archive.Entries.Select(e => e.FullName.Replace('\\', '/')).Where(n => n.IndexOf('/') > 0)
                    .Select(n => n.Substring(0, n.IndexOf('/'))).Distinct().ToList();
            }
        }
    }
}
