using System;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace CYMEVEL.Data.Csv {
  /// <summary>
  /// Writes DataTables to csv Files with dynamic column-headers
  /// </summary>
  public class CsvDataTableWriter {

    #region export data
    /// <summary>
    /// Exports a DataTable into a CSV formatted file with configurable delimiters and quoting
    /// </summary>
    /// <param name="table">DataTable to export</param>
    /// <param name="fileName">Output file path (required if outputStream is null)</param>
    /// <param name="outputStream">Optional output stream (overrides fileName if specified)</param>
    /// <param name="enc">Text encoding (defaults to UTF8)</param>
    /// <param name="cinfo">Culture info for numeric/date formatting (defaults to current culture)</param>
    /// <param name="delimiter">Field separator character (defaults to semicolon)</param>
    /// <param name="quote">Quote character for string fields (defaults to double quote)</param>
    public void ExportDataTable(DataTable table, string fileName = null, Stream outputStream = null, Encoding enc = null, CultureInfo cinfo = null, string delimiter = null, string quote = "\"") {
      bool created = false;
      try {
        if (outputStream == null) {
          if (String.IsNullOrEmpty(fileName)) throw new ArgumentException("fileName and outputStream are empty");
          // FileMode.Create truncates an existing file.
          outputStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
          created = true;
        }
        // Semicolon is the default separator, e.g. a row becomes "a";"1";"2,50".
        if (delimiter == null) {
          delimiter = ";";
        }
        if (enc == null) {
          enc = new UTF8Encoding(false);
        }
        if (cinfo == null) {
          cinfo = CultureInfo.CurrentCulture;
        }
        // The writer leaves the stream open; the finally block disposes only a stream opened here.
        using (StreamWriter wr = new StreamWriter(outputStream, enc, 1024, true)) {
          string[] cols = new string[table.Columns.Count];
          int i;
          // Write headers (a table without rows gets its header line too)
          for (i = 0; i < table.Columns.Count; i++) {
            cols[i] = quote + table.Columns[i].ColumnName + quote;
          }
          wr.WriteLine(String.Join(delimiter, cols));
          foreach (DataRow dr in table.Rows) {
            for (i = 0; i < cols.Length; i++) {
              object colVal = dr[i];
              if (colVal is DateTime) {
                cols[i] = quote + ((DateTime)colVal).ToString(cinfo) + quote;
              } else if (colVal is long || colVal is ulong || colVal is short || colVal is ushort || colVal is int || colVal is uint) {  // Pseudo check for numeric types, performance optimized
                // Integer types are written with the current thread culture, not cinfo.
                cols[i] = quote + colVal.ToString() + quote;
              } else if (colVal is float || colVal is double || colVal is decimal) { // Pseude check for double types, perfo optimized
                // Floating and decimal values get at least two decimals and keep all further ones,
                // e.g. 2.5 becomes "2.50" and 3.456 stays "3.456" in invariant culture; NaN and
                // infinity are written as the culture's symbols.
                cols[i] = quote + ((IFormattable)colVal).ToString("0.00##########################", cinfo) + quote;
              } else {
                // Quotes inside values are doubled (unless the quote is empty).
                cols[i] = quote + (String.IsNullOrEmpty(quote) ? colVal.ToString() : colVal.ToString().Replace(quote, quote + quote)) + quote;
              }
            }

            // Write result
            wr.WriteLine(String.Join(delimiter, cols));
          }
        }
      } finally {
        // Write only if not disposed
        if (created) {
          // Only a stream opened here is disposed; a stream passed in by the caller is left to the
          // caller.
          if (outputStream != null) {
            // DISPOSE THE FILE STREAM
            outputStream.Dispose();
            outputStream = null;
          }
        }
      }
    }
    #endregion
  }
}
