using System.Collections.Generic;

namespace CYMEVEL.Data.Common
{
    /// <summary>
    /// The data sources offered to a query editor (issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)).
    /// </summary>
    public class DataSourceList : List<DataSource>
    {
    }
}
