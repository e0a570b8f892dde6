using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Belveza.Diagnostics.Loggers.Log4j
{
    /// <summary>
    /// Reads a log4j configuration.
    /// </summary>
    public static class Log4jUtils
    {
        /// <summary>
        /// The file that the configuration's first file appender writes to, as written there; null when none names one.
        /// </summary>
        public static string GetLogFilePath(string loggerConfigFile)
        {
            // a log4j.xml names its DTD, which is not at hand
            using (XmlReader reader = XmlReader.Create(loggerConfigFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
            {
                return XDocument.Load(reader).Descendants().Where(e => e.Name.LocalName == "appender").Elements()
                    .Where(p => p.Name.LocalName == "param" && string.Equals((string)p.Attribute("name"), "File", StringComparison.OrdinalIgnoreCase))
                    .Select(p => (string)p.Attribute("value")).FirstOrDefault();
            }
        }
    }
}
