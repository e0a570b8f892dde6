using System;
using System.ComponentModel;
using System.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The import jobs of a ServerConfig; a list bound to it sees each change.
    /// </summary>
    public class ImportDirCollection : BindingList<ImportDir>
    {
        public ImportDir GetByAliasName(string alias)
        {
            return this.FirstOrDefault(d => string.Equals(d.Alias, alias, StringComparison.OrdinalIgnoreCase));
        }
    }
}
