using System.IO;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Zips a configuration folder with its subfolders.
    /// </summary>
    public static class ZipConfigStore
    {
        /// <summary>
        /// Writes zipFile with every file below configDir, named by its path relative to basePath, or to configDir where
        /// basePath is null. A zip inside the folder leaves itself out.
        /// </summary>
        public static void Build(string configDir, string zipFile, string basePath)
        {
            string target = Path.GetFullPath(zipFile);
            string[] files = Directory.GetFiles(configDir, "*", SearchOption.AllDirectories).Where(f => Path.GetFullPath(f) != target).ToArray();
            new ZipUtils().ProcessFiles(files, zipFile, basePath ?? configDir);
        }
    }
}
