using System;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The version of the package installed in the program's home, as its version.txt names it.
    /// </summary>
    public static class VersionHelper
    {
        private static Version s_packageVersion = null;

        /// <summary>
        /// Reads the home's version.txt once (again when reload); throws where the home has none.
        /// </summary>
        public static Version GetPackageVersion(bool reload)
        {
            if (s_packageVersion == null || reload)
                s_packageVersion = new Version(File.ReadAllText(Path.Combine(Ftp4EloGlobals.HomePath, "version.txt")).Trim());
            return s_packageVersion;
        }
    }
}
