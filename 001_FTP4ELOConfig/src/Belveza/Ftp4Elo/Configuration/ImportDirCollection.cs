using System;
using System.Collections.Generic;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The import jobs of a ServerConfig.
    /// </summary>
    public class ImportDirCollection : List<ImportDir>
    {
        public ImportDir GetByAliasName(string alias)
        {
            return Find(d => string.Equals(d.Alias, alias, StringComparison.OrdinalIgnoreCase));
        }
    }
}
