using System;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The saved queries of the query designer. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
    /// </summary>
    public class DataQueryManager
    {
        public DataQueryManager(string queriesPath)
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }

        public string QueriesPath { get; private set; }
    }
}
