using System;
using System.Collections.Generic;
using System.Data;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Conversions of object lists. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public static class Extensions
    {
        public static DataTable ConvertToDataTable<T>(this IList<T> items)
        {
            throw new NotImplementedException("issue 7: FTP4ELOConfig: support tool, update check and JDK download");
        }
    }
}
