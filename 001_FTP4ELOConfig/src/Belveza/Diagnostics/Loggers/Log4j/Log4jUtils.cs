using System;

namespace Belveza.Diagnostics.Loggers.Log4j
{
    /// <summary>
    /// Reads a log4j configuration. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public static class Log4jUtils
    {
        public static string GetLogFilePath(string loggerConfigFile)
        {
            throw new NotImplementedException("issue 7: FTP4ELOConfig: support tool, update check and JDK download");
        }
    }
}
