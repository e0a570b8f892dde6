/*
 * Drives the CSV reader, writer and data set through temp files and memory streams, mostly under
 * the German culture. The tests cover type and delimiter detection, conversion error logging, keys
 * and header options, reading into existing tables, joining related files, a write-then-read round
 * trip and argument errors. Each test instance gets its own temp folder, which Dispose deletes.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CYMEVEL.Data.Csv;
using Xunit;

public class CsvTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("csvtests").FullName;
    /// <summary>
    /// This culture gives the decimal comma and the day.month.year dates the sample data is written
    /// in.
    /// </summary>
    private static readonly CultureInfo De = new CultureInfo("de-DE");

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// This helper hides System.IO.File inside the class, so the real type is named in full here.
    /// </summary>
    private string File(string name, string text)
    {
        string path = Path.Combine(dir, name);
        System.IO.File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Each call makes a new reader, so options and the error list never carry over between reads.
    /// </summary>
    private CsvDataTableReader Reader() => new CsvDataTableReader { CultureInfo = De };

    [Fact]
    public void Read_DetectsTypesDelimiterAndErrors()
    {
        var reader = Reader();
        // The semicolon is detected as the delimiter. The second data row has an empty amount and
        // a fourth cell the header doesn't have.
        var t = reader.Read(File("orders.csv", "Name;Amount;Date\nAlpha;12,75;02.01.2024\nBeta;;03.01.2024;wide\n"));
        Assert.Equal("orders", t.TableName);
        // Column types come from the values in the first data row: text, a decimal with a comma,
        // and a date.
        Assert.Equal(new[] { typeof(string), typeof(decimal), typeof(DateTime) }, t.Columns.Cast<DataColumn>().Select(c => c.DataType));
        Assert.Equal(12.75m, t.Rows[0]["Amount"]);
        Assert.Equal(new DateTime(2024, 1, 3), t.Rows[1]["Date"]);
        Assert.Equal(DBNull.Value, t.Rows[1]["Amount"]);
        // the wide row is logged as a whole, the empty cell with its column
        Assert.Equal(new[] { "1/-1", "1/1" }, reader.ConversionErrors.Select(e => e.RowIndex + "/" + e.ColIndex));
        // a cell the first row lacks is typed string
        var shortFirst = Reader().Read(File("s.csv", "A;B;C\n1;x\n2;y;02.01.2024\n"));
        // Column C stays string because the first data row is short, so the later date text is
        // kept as written.
        Assert.Equal(new object[] { 2m, "y", "02.01.2024" }, shortFirst.Rows[1].ItemArray);

        // A stream has no file name, so the table name stays empty. The comma delimiter is still
        // detected.
        var fromStream = Reader().Read(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("A,B\n1,x\n"))));
        Assert.Equal(2, fromStream.Columns.Count);
        Assert.Equal("", fromStream.TableName);
        // A fixed delimiter skips detection, and the FileInfo overload reads the same as a path.
        var fixedDelimiter = new CsvDataTableReader { CultureInfo = De, Delimiter = "|" }.Read(new FileInfo(File("p.csv", "A|B\n1|2\n")));
        Assert.Equal(2m, fixedDelimiter.Rows[0]["B"]);
    }

    [Fact]
    public void Read_KeysHeadersAndBadData()
    {
        string path = File("k.csv", "Name;Code\nA;1\nB;2\n");
        // RowIdColumnName puts a zero-based integer key column in front of the CSV columns, so the
        // second row gets 1.
        var withRowId = new CsvDataTableReader { CultureInfo = De, RowIdColumnName = "RowId" }.Read(path);
        Assert.Equal("RowId", withRowId.PrimaryKey.Single().ColumnName);
        Assert.Equal(new object[] { 1, "B", 2m }, withRowId.Rows[1].ItemArray);

        // A column named ID becomes the primary key without any option.
        var withId = Reader().Read(File("i.csv", "ID;Name\n7;A\n"));
        Assert.Equal("ID", withId.PrimaryKey.Single().ColumnName);

        // Without a header the first line is data. That gives three rows and generated names
        // numbered from 1.
        var noHeader = new CsvDataTableReader { CultureInfo = De, NoHeader = true }.Read(path);
        Assert.Equal(new[] { "Column1", "Column2" }, noHeader.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(3, noHeader.Rows.Count);

        // A quote inside an unquoted field is bad data. The strict reader throws, while
        // AllowBadData keeps the row.
        string bad = File("b.csv", "A;B\nx\"y;1\n");
        Assert.ThrowsAny<Exception>(() => Reader().Read(bad));
        var tolerant = new CsvDataTableReader { CultureInfo = De, AllowBadData = true }.Read(bad);
        Assert.Equal(1, tolerant.Rows.Count);
    }

    [Fact]
    public void Read_IntoGivenTable()
    {
        string path = File("g.csv", "Name;Code\nA;1\n");
        var csvTable = Reader().Read(path);
        // Reading into a table this reader made appends to it and returns the same instance, so it
        // now has two rows.
        Assert.Same(csvTable, Reader().Read(path, csvTable));
        Assert.Equal(2, csvTable.Rows.Count);

        var template = new DataTable();
        template.Columns.Add("Name", typeof(string));
        template.Columns.Add("Code", typeof(string));
        // The template types Code as string, unlike the detected decimal. A new table comes back
        // holding Code as text, and the template itself gets no rows.
        var filled = Reader().Read(path, template);
        Assert.NotSame(template, filled);
        Assert.Equal("1", filled.Rows[0]["Code"]);
        Assert.Empty(template.Rows);
    }

    [Fact]
    public void DataSet_JoinsTablesAndRows()
    {
        // The data set is given no culture, so the current culture is set to German first.
        CultureInfo.CurrentCulture = De;
        string orders = File("orders_2024.csv", "Order Id;Customer;Note\nO'1;Ann;\nO2;Bob;x\n");
        string items = File("items_2024.csv", "Order Id;Article\nO'1;Pen\nO'1;Ink\nO2;Cup\n");
        // Both files share the Order Id key. The first group of the regex names each table, which
        // drops the year suffix.
        var set = new CsvDataSet(new[] { orders, items }, "Order Id", tableNameRegex: "^([a-z]+)_");
        Assert.Equal(new[] { "orders", "items" }, set.Tables.Cast<DataTable>().Select(t => t.TableName));
        // Enumerating the set gives one CsvDataRow per row of the first table, two here.
        CsvDataRow first = set.First();
        Assert.Equal(2, set.Count());
        // the table name prefix finds "items"; the quote in O'1 is doubled in the filter
        Assert.Equal(new[] { "Pen", "Ink" }, first.QueryChildRows("it").Select(r => (string)r["Article"]));
        // Dictionary keys are column names in braces, and empty cells are left out.
        var dict = first.ToDictionary();
        Assert.Equal("Ann", dict["{Customer}"]);
        Assert.False(dict.ContainsKey("{Note}"));
    }

    [Fact]
    public void Writer_ExportsToStreamAndFile()
    {
        var t = new DataTable();
        t.Columns.Add("Name", typeof(string));
        t.Columns.Add("Amount", typeof(decimal));
        t.Columns.Add("Count", typeof(int));
        t.Rows.Add("A", 2.5m, 3);
        var ms = new MemoryStream();
        // The given delimiter and quote wrap every field, headers included. The German culture
        // writes 2.5m as 2,50 and the int as 3.
        new CsvDataTableWriter().ExportDataTable(t, outputStream: ms, cinfo: De, delimiter: ",", quote: "'");
        Assert.Equal("'Name','Amount','Count'\n'A','2,50','3'\n".Replace("\n", Environment.NewLine), Encoding.UTF8.GetString(ms.ToArray()));

        string path = Path.Combine(dir, "out.csv");
        // With no delimiter or quote given, the writer uses semicolons and double quotes. The
        // invariant culture writes 2.50.
        new CsvDataTableWriter().ExportDataTable(t, path, cinfo: CultureInfo.InvariantCulture);
        Assert.Equal("\"A\";\"2.50\";\"3\"", System.IO.File.ReadAllLines(path)[1]);

        var doubles = new DataTable();
        doubles.Columns.Add("V", typeof(double));
        doubles.Rows.Add(3.456);
        doubles.Rows.Add(double.NaN);
        // An empty quote writes bare values. The double keeps its digits and NaN is written as
        // text.
        new CsvDataTableWriter().ExportDataTable(doubles, path, cinfo: CultureInfo.InvariantCulture, quote: "");
        Assert.Equal(new[] { "V", "3.456", "NaN" }, System.IO.File.ReadAllLines(path));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RoundTrip_KeepsValuesAndTypes(bool noHeader)
    {
        var t = Reader().Read(File("r.csv", "Name;Price;Date;Code\nAnn;1,5;02.01.2024;A1\nDan;3\n"));
        Assert.Equal(new object[] { "Dan", 3m, DBNull.Value, DBNull.Value }, t.Rows[1].ItemArray);
        // The new name holds the delimiter, quotes and a non-ASCII letter, and the date has a
        // time. The round trip must quote, escape, encode and parse all of these.
        t.Rows.Add("M\u00fcller; \"the\" best", 12.5m, new DateTime(2024, 1, 2, 14, 30, 0), "B2");
        var latin1 = Encoding.GetEncoding("ISO-8859-1");
        var ms = new MemoryStream();
        new CsvDataTableWriter().ExportDataTable(t, outputStream: ms, enc: latin1, cinfo: De);
        // The writer leaves the given stream open.
        Assert.True(ms.CanRead);
        byte[] bytes = ms.ToArray();
        // without a header the writer's header line is cut off
        if (noHeader) bytes = bytes.Skip(Array.IndexOf(bytes, (byte)'\n') + 1).ToArray();
        // Reading the bytes back with Latin-1 must give the same types and values whether or not
        // the header line is there.
        var back = new CsvDataTableReader { CultureInfo = De, Encoding = latin1, NoHeader = noHeader }.Read(new MemoryStream(bytes));
        Assert.Equal(new[] { typeof(string), typeof(decimal), typeof(DateTime), typeof(string) }, back.Columns.Cast<DataColumn>().Select(c => c.DataType));
        Assert.Equal(t.Rows.Cast<DataRow>().Select(r => r.ItemArray), back.Rows.Cast<DataRow>().Select(r => r.ItemArray));
    }

    [Fact]
    public void Mistakes_AreReported()
    {
        CultureInfo.CurrentCulture = De;
        string path = File("m.csv", "OrderId;Name\nO1;A\n");
        // An empty key column name is rejected once child rows are queried.
        Assert.Throws<ArgumentException>(() => new CsvDataSet(new[] { path }, "").First().QueryChildRows("m"));
        // A table prefix that matches no table gives ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => new CsvDataSet(new[] { path }, "OrderId").First().QueryChildRows("nothing"));
        // Turning off column detection for a plain read is rejected.
        Assert.Throws<ArgumentException>(() => new CsvDataTableReader { CultureInfo = De, AutoDetectColumns = false }.Read(path));
        Assert.Throws<ArgumentException>(() => new CsvDataTableReader { CultureInfo = CultureInfo.InvariantCulture }.Read(path));
        // Exporting a table with no columns and no target is rejected.
        Assert.Throws<ArgumentException>(() => new CsvDataTableWriter().ExportDataTable(new DataTable()));
    }
}
