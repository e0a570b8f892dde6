using System.Collections.Generic;

namespace CYMEVEL.Data.Common {
  /// <summary>
  /// The data sources offered to a query editor.
  /// </summary>
  public class DataSourceList : List<DataSource> {
  }
}
