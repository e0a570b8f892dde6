namespace CYMEVEL.Data.Common {
  /// <summary>
  /// Describes a value that could not be converted while data was read: the row and, where one
  /// cell is meant, the column of the table (-1 where the whole row is meant).
  /// </summary>
  public class ConversionError {
    /// <summary>
    /// Index of the data row (0 is the first row after the header)
    /// </summary>
    public int RowIndex { get; set; } = -1;

    /// <summary>
    /// Index of the table column, -1 where the whole row is meant
    /// </summary>
    public int ColIndex { get; set; } = -1;
  }
}
