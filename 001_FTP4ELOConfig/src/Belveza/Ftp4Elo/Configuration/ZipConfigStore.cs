using System.IO;
using System.IO.Compression;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Zips a configuration folder with its subfolders.
    /// </summary>
    public static class ZipConfigStore
    {
        /// <summary>
        /// Writes zipFile with every file below configDir, named by its path relative to configDir (below basePath where one is given).
        /// </summary>
        public static void Build(string configDir, string zipFile, string basePath)
        {
            string[] files = Directory.GetFiles(configDir, "*", SearchOption.AllDirectories);
            using (ZipArchive zip = new ZipArchive(File.Create(zipFile), ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    string name = Path.Combine(basePath ?? "", file.Substring(configDir.Length).TrimStart('\\', '/'));
                    ZipArchiveEntry entry = zip.CreateEntry(name.Replace('\\', '/'));
                    entry.LastWriteTime = File.GetLastWriteTime(file);
                    using (Stream source = File.OpenRead(file), target = entry.Open())
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }
    }
}
