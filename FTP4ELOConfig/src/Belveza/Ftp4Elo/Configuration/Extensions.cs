using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Conversions of object lists.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// A table with a column per public property of the items' type and a row per item.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(this IList<T> items)
        {
            DataTable table = new DataTable(typeof(T).Name);
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            foreach (T item in items)
                table.Rows.Add(Array.ConvertAll(properties, p => p.GetValue(item) ?? DBNull.Value));
            return table;
        }
    }
}
