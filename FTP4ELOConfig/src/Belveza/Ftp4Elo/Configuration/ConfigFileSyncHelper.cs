using System;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Records beside a configuration file who saved it last (file name + ".changeinfo").
    /// </summary>
    public static class ConfigFileSyncHelper
    {
        public static ConfigFileChangeInfo ReadChangeInfo(string configFile)
        {
            string infoFile = configFile + ".changeinfo";
            if (!File.Exists(infoFile))
                return null;

            // A record older than the file tells nothing about who wrote the file.
            ConfigFileChangeInfo info = ConfigFileChangeInfo.FromFile(infoFile);
            return info.LastWriteTimeUtc == File.GetLastWriteTimeUtc(configFile).Ticks ? info : null;
        }

        public static void WriteChangeInfo(string configFile)
        {
            ConfigFileChangeInfo info = new ConfigFileChangeInfo();
            info.LastChangedBy = Environment.UserName;
            info.LastWriteTimeUtc = File.GetLastWriteTimeUtc(configFile).Ticks;
            info.Save(configFile + ".changeinfo");
        }
    }
}
