using System;

namespace CYMEVEL.Data.Common
{
    /// <summary>
    /// A JDBC URL and the data source it names. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
    /// </summary>
    public class JdbcConnectionString
    {
        public JdbcConnectionString(string jdbcUrl)
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }

        public DataSource ToDataSource()
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }
    }
}
