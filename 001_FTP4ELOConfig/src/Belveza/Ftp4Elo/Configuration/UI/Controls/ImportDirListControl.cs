using System;
using System.Collections;

namespace Belveza.Ftp4Elo.Configuration.UI.Controls
{
    /// <summary>
    /// The import jobs of the ServerConfig. Placeholder until issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete.
    /// </summary>
    public class ImportDirListControl : ListControl
    {
        public IList GetSelectedObjects()
        {
            throw new NotImplementedException("issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete");
        }
    }
}
