using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CsvHelper;
using System.Diagnostics;
using System.Globalization;
using CsvHelper.Configuration;

namespace CYMEVEL.Data.Csv {
  /// <summary>
  /// Reads csv-files into DataTables according to its header
  /// </summary>
  public class CsvDataTableReader : IDisposable {
    #region Members

    /// <summary>
    /// Elapsed time to read the file (in milliseconds)
    /// </summary>
    private long m_elapsedMilliseconds = 0;

    /// <summary>
    ///  Indicates whether malformed csv data is tolerated.
    /// </summary>
    private bool m_allowBadData = false;

    /// <summary>
    /// Used to automatically select appropriate column
    /// </summary>
    private bool m_autoDetectColumns = true;

    /// <summary>
    /// Gets the culture info used for parsing the values.
    /// </summary>
    private CultureInfo m_cultureInfo = CultureInfo.CurrentCulture;

    /// <summary>
    ///  The delimiter used in the file (auto-detected if empty).
    /// </summary>
    private string m_delimiter = null;

    /// <summary>
    /// The encoding of the incoming streams.
    /// </summary>
    private Encoding m_encoding = Encoding.Default;

    /// <summary>
    /// Indicates whether the file has a CSV header row.
    /// </summary>
    private bool m_noHeader = false;

    /// <summary>
    /// List of conversion errorsi (if any)
    /// </summary>
    private List<CsvConversionError> m_conversionErrors = new List<CsvConversionError>();

    /// <summary>
    /// The name of the row id column.
    /// </summary>
    private string m_rowIdColumnName = null;
    #endregion Members

    /// <summary>
    /// Default Constructor
    /// </summary>
    public CsvDataTableReader() {
    }

    /// <summary>
    /// Disposes the object
    /// </summary>
    public void Dispose() {
      // nothing to do yet
    }

    // Attemt to convert string into data or error
    private bool tryGetValue(string str, Type type, out object data) {
      bool convertedData = false;
      data = null;
      // Null or empty input always fails, so empty cells become DBNull and are logged as
      // conversion errors for every column type.
      if (!String.IsNullOrEmpty(str)) {
        if (type.Equals(typeof(string))) {
          convertedData = true;
          data = str;
        } else {
          if (type.Equals(typeof(decimal))) {
            decimal dec;
            // Using TryParse instead of Convert because of Format Exception
            // Notice that we also use the provided CultureInfo
            convertedData = decimal.TryParse(str.Replace(" ", String.Empty), NumberStyles.Any, m_cultureInfo, out dec);
            if (convertedData) data = dec;
          } else if (type.Equals(typeof(DateTime))) {
            DateTime date;
            // Only the culture's own date patterns count, so decimals such as 1,5 are no dates.
            convertedData = DateTime.TryParseExact(str, m_cultureInfo.DateTimeFormat.GetAllDateTimePatterns(), m_cultureInfo, DateTimeStyles.None, out date);
            if (convertedData) data = date;
          } else {
            try {
              // Any conversion failure is swallowed and reported only through the false return
              // value.
              data = Convert.ChangeType(str, type);
              convertedData = true;
            } catch (Exception) {
            }
          }
        }
      }
      return convertedData;
    }

    #region Properties
    /// <summary>
    ///  Indicates whether malformed csv data is tolerated while reading.
    /// </summary>
    public bool AllowBadData {
      get { return m_allowBadData; }
      set { m_allowBadData = value; }
    }

    /// <summary>
    ///  Indicates whether the reader should try to detect the column types
    ///  from the data in the file.
    /// </summary>
    public bool AutoDetectColumns {
      get { return m_autoDetectColumns; }
      set { m_autoDetectColumns = value; }
    }

    /// <summary>
    ///  Last conversion errors of last read csv file
    /// </summary>
    public List<CsvConversionError> ConversionErrors {
      get { return m_conversionErrors; }
    }
    /// <summary>
    /// Gets the culture info used for parsing the values.
    /// </summary>
    public CultureInfo CultureInfo {
      get { return m_cultureInfo; }
      set { m_cultureInfo = value; }
    }

    /// <summary>
    /// Gets the elapsed time in milliseconds during the read of the
    /// file.
    /// </summary>
    public long ElapsedMilliseconds {
      get { return m_elapsedMilliseconds; }
    }

    /// <summary>
    ///  Used to determine the delimiter used in the file.
    /// </summary>
    public string Delimiter {
      get { return m_delimiter; }
      set { m_delimiter = value; }
    }

    /// <summary>
    /// Gets the encoding of the incoming streams.
    /// </summary>
    public Encoding Encoding {
      get { return m_encoding; }
      set { m_encoding = value; }
    }

    /// <summary>
    ///  Indicates whether the file has a CSV header row.
    /// </summary>
    public bool NoHeader {
      get { return m_noHeader; }
      set { m_noHeader = value; }
    }

    /// <summary>
    /// Gets the name of the row id column.
    /// </summary>
    public string RowIdColumnName {
      get { return m_rowIdColumnName; }
      set { m_rowIdColumnName = value; }
    }

    #endregion Properties

    #region Read methods
    /// <summary>
    /// Reads a .csv file and converts the data into a DataTable
    /// </summary>
    /// <param name="fileName">Path to the .csv file</param>
    /// <param name="table">
    /// Nullable DataTable prototype. If null, the table columns are built
    /// out of the header of the csv file
    /// </param>
    /// <returns></returns>
    public CsvDataTable Read(string fileName, DataTable table = null) {
      return Read(new FileInfo(fileName), table);
    }

    /// <summary>
    /// Reads a .csv file and converts the data into a DataTable
    /// </summary>
    /// <param name="fi">FileInfo object representing the input file</param>
    /// <param name="table">
    /// Nullable DataTable prototype. If null, the table columns are built
    /// out of the header of the csv file
    /// </param>
    /// <returns></returns>
    public CsvDataTable Read(FileInfo fi, DataTable table = null) {
      using (FileStream ms = File.Open(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
        // Read the data...
        return Read(ms, table, fi.Name);
      }
    }

    /// <summary>
    /// Reads a .csv file and converts the data into a DataTable
    /// </summary>
    /// <param name="stm">Data stream of the csv file</param>
    /// <param name="table">
    /// Nullable DataTable prototype. If null, the table columns are built
    /// out of the header of the csv file
    /// </param>
    /// <param name="fileName">Optional: File name value (only for logging purposes)</param>
    /// <returns></returns>
    public CsvDataTable Read(Stream stm, DataTable table = null, string fileName = null) {
      using (StreamReader reader = new StreamReader(stm, m_encoding)) {
        return Read(reader, table, fileName);
      }
    }

    /// <summary>
    /// Reads a .csv file and converts the data into a DataTable
    /// </summary>
    /// <param name="reader">Data reader of a csv file</param>
    /// <param name="table">
    /// Nullable DataTable prototype. If null, the table columns are built
    /// out of the header of the csv file
    /// </param>
    /// <param name="fileName">Optional: File name value (only for logging purposes)</param>
    /// <returns></returns>
    public CsvDataTable Read(StreamReader reader, DataTable table = null, string fileName = null) {
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      // Table to return
      CsvDataTable returnTable = null;
      // Internal flag
      bool bCreatingDataTable = false;
      // Id cell in the row
      bool bSetId = !string.IsNullOrEmpty(m_rowIdColumnName);
      // Offset between record cells and table columns: 1 when an id column is prepended, otherwise
      // 0.
      int iCellOffset = (string.IsNullOrEmpty(m_rowIdColumnName) ? 0 : 1);

      // Reset consersion errors
      m_conversionErrors.Clear();
      if (table == null) {
        // We don't have a table, we create the table using the header
        returnTable = new CsvDataTable();
        table = returnTable;
        bCreatingDataTable = true;
        // The table is named after the file without extension; CsvDataSet later matches and
        // renames it by this name.
        if (!string.IsNullOrEmpty(fileName)) returnTable.TableName = Path.GetFileNameWithoutExtension(fileName);
      } else {
        // A passed CsvDataTable is filled in place; any other table only supplies a column
        // template for a new CsvDataTable, and its own rows are never touched.
        if (table is CsvDataTable) returnTable = (CsvDataTable)table;
        else {
          returnTable = new CsvDataTable();
          foreach (DataColumn col in table.Columns) {
            DataColumn cl = new DataColumn();
            cl.ColumnName = col.ColumnName;
            cl.ColumnMapping = col.ColumnMapping;
            cl.Expression = col.Expression;
            cl.AutoIncrement = col.AutoIncrement;
            cl.AutoIncrementSeed = col.AutoIncrementSeed;
            cl.Unique = col.Unique;
            cl.DefaultValue = col.DefaultValue;
            cl.DataType = col.DataType;
            cl.MaxLength = col.MaxLength;
            cl.ReadOnly = col.ReadOnly;
            returnTable.Columns.Add(cl);
          }
          table = returnTable;
        }
      }
      CsvConfiguration defaultConfig = new CsvConfiguration(m_cultureInfo);
      // An empty delimiter enables CsvHelper delimiter detection instead of a fixed separator.
      if (string.IsNullOrEmpty(m_delimiter)) defaultConfig.DetectDelimiter = true;
      else defaultConfig.Delimiter = m_delimiter;
      // Setting BadDataFound to null makes CsvHelper ignore bad fields instead of throwing.
      if (AllowBadData) defaultConfig.BadDataFound = null;

      using (CsvReader csv = new CsvReader(reader, defaultConfig)) {
        List<string> headers = new List<string>();
        List<Type> colTypes = new List<Type>();
        if (!m_noHeader) {
          csv.Read();
          csv.ReadHeader();
          headers.AddRange(csv.HeaderRecord);
        }
        // Values of the current row
        object[] currentRowValues = null;
        // Row counter
        int rowCounter = 0;
        while (csv.Read()) {
          int colCount = (csv.Parser.Record != null ? csv.Parser.Record.Length : 0);
          if (colCount == 0) {
            // skip all rows with no data
          } else {
            // Short rows are widened to the header width so type detection and value copying cover
            // every declared column.
            if (colCount < headers.Count) colCount = headers.Count;
            // Column types are guessed from the first non-empty data row only; later rows that do
            // not fit are logged as errors, not retyped.
            if (bCreatingDataTable) {
              // we start to creating the data table... we can set the primary key!
              // header is empty, we will create it by ourself (use pattern 'Column + CELLNUMBER')
              if (headers.Count == 0) {
                for (int i = 0; i < csv.ColumnCount; i++) {
                  headers.Add("Column" + (i + 1));
                }
              }
              // Detection is mandatory when building a new table; disabling it or using the
              // invariant culture throws on the first data row.
              if (m_autoDetectColumns && !m_cultureInfo.Equals(CultureInfo.InvariantCulture)) {
                for (int iCell = 0; iCell < colCount; iCell++) {
                  Type detectedType = typeof(string);
                  object val;
                  // A cell the short first row does not have is typed as a string.
                  string str = iCell < csv.Parser.Record.Length ? csv.Parser.Record[iCell] : null;
                  if (tryGetValue(str, typeof(DateTime), out val)) detectedType = typeof(DateTime);
                  else if (tryGetValue(str, typeof(decimal), out val)) detectedType = typeof(decimal);
                  colTypes.Add(detectedType);
                }
              } else {
                throw new ArgumentException("Culture Info must be set and not be invariant when using auto detect column (AutoDetectColumns := " + m_autoDetectColumns + ", set to true if necessary)");
              }
              // now create the columns
              if (bSetId) {
                // first cell is id, check if one header has that column name, ignore this flag if yes
                if (!headers.Contains(m_rowIdColumnName, StringComparer.CurrentCultureIgnoreCase)) {
                  headers.Insert(0, m_rowIdColumnName);
                  colTypes.Insert(0, typeof(int));
                } else {
                  bSetId = false;
                  iCellOffset = 0;
                }
              }
              for (int i = 0; i < headers.Count; i++) {
                table.Columns.Add(headers[i], colTypes[i]);
              }
              // The primary key requires unique values; duplicate ids in a file column or in an
              // "ID" column make Rows.Add throw.
              if (!String.IsNullOrEmpty(m_rowIdColumnName)) table.PrimaryKey = new DataColumn[] { table.Columns[m_rowIdColumnName] };
              else if (table.Columns.Contains("ID")) table.PrimaryKey = new DataColumn[] { table.Columns["ID"] };
              bCreatingDataTable = false;
            }
            // A fresh buffer per row: cells the row does not have stay null and become DBNull.
            currentRowValues = new object[table.Columns.Count];
            int vals = csv.Parser.Record.Length;
            vals += iCellOffset;
            // Extra cells beyond the table width are dropped and the row is logged with only its
            // RowIndex set.
            if (vals > table.Columns.Count) {
              vals = table.Columns.Count;
              // Add a conversion error for the row
              m_conversionErrors.Add(new CsvConversionError() { RowIndex = rowCounter });
            }
            // Set primary key?
            if (bSetId) currentRowValues[0] = rowCounter;
            for (int i = iCellOffset; i < vals; i++) {
              object value;
              string curVal = csv.Parser.Record[i - iCellOffset];
              // ColIndex is the table column index, which includes the id column offset when one
              // is generated.
              if (!tryGetValue(curVal, returnTable.Columns[i].DataType, out value)) {
                value = DBNull.Value;
                m_conversionErrors.Add(new CsvConversionError() { ColIndex = i, RowIndex = rowCounter });
              }
              currentRowValues[i] = value;
            }
            returnTable.Rows.Add(currentRowValues);
            rowCounter++;
          }
        }
      }
      // Log elapsed time
      stopWatch.Stop();
      m_elapsedMilliseconds = stopWatch.ElapsedMilliseconds;
      return returnTable;
    }
    #endregion
  }
}
