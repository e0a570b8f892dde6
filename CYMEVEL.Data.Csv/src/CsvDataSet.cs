using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYMEVEL.Data.Csv {
  /// <summary>
  /// Represents a collection of CSV data tables that can be accessed as an enumerable collection of rows
  /// with foreign key relationship support
  /// </summary>
  public class CsvDataSet : DataSet, IEnumerable<CsvDataRow>, IEnumerable {

    private string m_joinColumn = null;

    /// <summary>
    /// Initializes a new CsvDataSet by reading multiple CSV files with configurable parsing options
    /// </summary>
    /// <param name="fileNames">Array of file paths to CSV files to load</param>
    /// <param name="joinColumn">Column name used for joining with foreign key tables</param>
    /// <param name="allowBadData">Allow malformed CSV data without throwing exceptions</param>
    /// <param name="delimiter">Custom field delimiter character (null for auto-detection)</param>
    /// <param name="tableNameRegex">Regular expression to extract table names from file names</param>
    public CsvDataSet(string[] fileNames, string joinColumn, bool allowBadData = false, string delimiter = null, string tableNameRegex = null) {
      // One reader is shared by all files, so its settings and ConversionErrors apply per file and
      // the errors reflect only the last file read.
      var reader = new CsvDataTableReader() { AllowBadData = allowBadData };
      if (delimiter != null) reader.Delimiter = delimiter;
      Regex re = null;
      // Create the regular expression if possible, we want to be able
      // to extract the data source from the filename (even if partically :)
      if (!String.IsNullOrEmpty(tableNameRegex)) re = new Regex(tableNameRegex);
      foreach (string fn in fileNames) {
        var dt = reader.Read(fn);
        Tables.Add(dt);
        // Check if the tablename can be matche
        if (re != null) {
          // Group 1 is taken, so the pattern needs a capturing group; without one the table name
          // becomes empty.
          if (re.IsMatch(dt.TableName)) {
            // Extract data from filename; a name another table already has is not taken again
            string tableName = re.Match(dt.TableName).Groups[1].Value;
            if (!Tables.Contains(tableName)) dt.TableName = tableName;
          }
        }
      }
      // The universal non-null foreign key to join tables
      m_joinColumn = joinColumn;
    }

    /// <summary>
    /// Gets the join column name used for establishing relationships between tables
    /// </summary>
    public string JoinColumn {
      get { return m_joinColumn; }
    }

    /// <summary>
    /// Returns strongly-typed enumerator for iterating through CsvDataRow objects from the first table
    /// </summary>
    public IEnumerator<CsvDataRow> GetEnumerator() {
      // Only the first table is enumerated, and the cast throws if a row is not a CsvDataRow; an
      // empty DataSet throws on Tables[0].
      foreach (CsvDataRow row in Tables[0].Rows) {
        yield return row;
      }
    }

    /// <summary>
    /// Returns basic enumerator for iterating through data rows from the first table
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() {
      return Tables[0].Rows.GetEnumerator();
    }
  }
}
