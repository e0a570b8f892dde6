using CYMEVEL.Data.Common;

namespace CYMEVEL.Data.Csv {
  /// <summary>
  /// This class describes errors which occur when reading a CSV-File and converting the textual row data to IData-interpreted values in a DataTable (.NET)
  /// </summary>
  public class CsvConversionError : ConversionError {
  }
}
