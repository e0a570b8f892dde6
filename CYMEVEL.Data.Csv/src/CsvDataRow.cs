using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYMEVEL.Data.Csv {
  /// <summary>
  /// Represents a data row from a CSV file, extending DataRow with additional functionality
  /// for relationship queries and data access.
  /// </summary>
  public class CsvDataRow : DataRow {
    /// <summary>
    /// Initializes a new instance of the CsvDataRow class
    /// </summary>
    /// <param name="builder">DataRowBuilder used to create this row</param>
    public CsvDataRow(System.Data.DataRowBuilder builder)
      : base(builder) {
    }

    /// <summary>
    /// Queries child rows from another table based on a relationship.
    /// Uses the JoinColumn defined in CsvDataSet to find related rows.
    /// </summary>
    /// <param name="tableName">Name of the table containing child rows to find</param>
    /// <returns>Array of DataRow objects that match the relationship, or null if not found</returns>
    public DataRow[] QueryChildRows(string tableName) {
      // Stays null when the row is detached or its DataSet is not a CsvDataSet, so callers must
      // handle a null result as well as an empty array.
      DataRow[] result = null;

      if (this.Table != null && this.Table.DataSet != null) {
        DataSet ds = this.Table.DataSet;
        if (ds is CsvDataSet) {
          CsvDataSet csvset = (CsvDataSet)ds;
          if (string.IsNullOrEmpty(csvset.JoinColumn)) throw new ArgumentException("Join-Column is empty");
          var table = ds.Tables[tableName];
          // if a table of the given name does not exist
          if (table == null) {
            // take a look at all the table names starting with the given table name, that should solve the problem in question!
            foreach (DataTable dt in ds.Tables) {
              // Fallback for tables renamed by the regex in CsvDataSet or loaded under a longer
              // file name; the first table in collection order whose name starts with the given
              // text wins, so overlapping prefixes pick whichever was added first.
              if (dt.TableName.StartsWith(tableName)) {
                table = dt;
                break;
              }
            }
          }
          if (table == null) throw new ArgumentNullException("Invalid data table name " + tableName);
          object value = this[csvset.JoinColumn];
          // DBNull join values match rows whose join column equals the empty string rather than
          // matching nothing.
          if (Convert.IsDBNull(value)) value = "";
          // Single quotes are doubled so the value stays one string literal in the Select filter;
          // the column name is put in brackets (with \ and ] escaped), so names with spaces or
          // operators stay one name.
          result = table.Select("[" + csvset.JoinColumn.Replace("\\", "\\\\").Replace("]", "\\]") + "] = '" + value.ToString().Replace("'", "''") + "'");
        }
      }

      return result;
    }

    /// <summary>
    /// Converts the data row to a dictionary with column names wrapped in curly braces as keys
    /// </summary>
    /// <param name="target">Existing dictionary to add values to, or null to create new dictionary</param>
    /// <returns>Dictionary containing column data with keys in format "{ColumnName}"</returns>
    public Dictionary<string, object> ToDictionary(Dictionary<string, object> target = null) {
      if (target == null) target = new Dictionary<string, object>();

      foreach (DataColumn col in this.Table.Columns) {
        // Keys are wrapped in braces, e.g. column "Name" becomes "{Name}".
        string key = '{' + col.ColumnName + '}';
        object val = this[col.ColumnName];
        // DBNull columns are skipped, so an existing entry in a passed-in dictionary keeps its
        // earlier value instead of being cleared.
        if (!Convert.IsDBNull(val)) {
          target[key] = val;
        }
      }

      return target;
    }
  }
}
