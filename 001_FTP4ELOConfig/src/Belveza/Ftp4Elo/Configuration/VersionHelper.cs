using System;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The version of the package installed in the program's home. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public static class VersionHelper
    {
        public static Version GetPackageVersion(bool reload)
        {
            throw new NotImplementedException("issue 7: FTP4ELOConfig: support tool, update check and JDK download");
        }
    }
}
