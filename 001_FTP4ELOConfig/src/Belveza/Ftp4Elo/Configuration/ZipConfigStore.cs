using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Zips a configuration folder with its subfolders.
    /// </summary>
    public static class ZipConfigStore
    {
        /// <summary>
        /// Writes zipFile with every file below configDir, named by its path relative to basePath, or to configDir where
        /// basePath is null. The files are listed before the zip is made, so a zip inside the folder leaves itself out.
        /// </summary>
        public static void Build(string configDir, string zipFile, string basePath)
        {
            new ZipUtils().ProcessFiles(Directory.GetFiles(configDir, "*", SearchOption.AllDirectories), zipFile, basePath ?? configDir);
        }
    }
}
