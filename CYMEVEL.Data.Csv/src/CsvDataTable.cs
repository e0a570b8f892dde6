using System.Data;

namespace CYMEVEL.Data.Csv {
  /// <summary>
  /// Represents a table containing CSV data, customized for handling CSV file structures
  /// </summary>
  public class CsvDataTable : DataTable {
    /// <summary>
    /// Creates new rows as CsvDataRow instances instead of the default DataRow
    /// </summary>
    /// <param name="builder">DataRowBuilder used to construct the row</param>
    /// <returns>New CsvDataRow instance</returns>
    protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
      // Every row added to this table becomes a CsvDataRow, which CsvDataSet enumeration and
      // QueryChildRows rely on.
      return new CsvDataRow(builder);
    }
  }
}
