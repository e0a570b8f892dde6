using Belveza.Ftp4Elo.Configuration;
using System;
using System.Collections.Generic;

namespace Belveza.Ftp4lo.Configuration.Reporting
{
    /// <summary>
    /// A PDF that documents configurations. Placeholder until issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation.
    /// </summary>
    public class ServerDocumentationReport
    {
        public List<ServerConfig> DataSource { get; set; }

        public void ExportToPdf(string fileName, object options)
        {
            throw new NotImplementedException("issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation");
        }
    }
}
