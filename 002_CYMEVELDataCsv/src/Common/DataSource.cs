namespace CYMEVEL.Data.Common
{
    /// <summary>
    /// A database to query. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture), which adds what it takes to open a connection.
    /// </summary>
    public class DataSource
    {
        public string DatabaseName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
