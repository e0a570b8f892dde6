using System;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Zips a configuration folder. Placeholder until issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation.
    /// </summary>
    public static class ZipConfigStore
    {
        public static void Build(string configDir, string zipFile, string basePath)
        {
            throw new NotImplementedException("issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation");
        }
    }
}
