// Example of the CSV library: CsvExample <joinColumn> <output.csv> <first.csv> [<more.csv> ...]
// Reads the files into one CsvDataSet joined by the column, prints each row of the first table
// with its child rows in the other tables, and writes the first table back out.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using CYMEVEL.Data.Csv;

if (args.Length < 3)
{
    Console.WriteLine("usage: CsvExample <joinColumn> <output.csv> <first.csv> [<more.csv> ...]");
    return 1;
}
CultureInfo.CurrentCulture = new CultureInfo("de-DE");
var set = new CsvDataSet(args.Skip(2).ToArray(), args[0], tableNameRegex: @"^([A-Za-z]+)");
foreach (CsvDataRow row in set)
{
    Console.WriteLine(string.Join(", ", row.ToDictionary().Select(kv => kv.Key + "=" + kv.Value)));
    foreach (DataTable child in set.Tables.Cast<DataTable>().Skip(1))
    {
        foreach (DataRow childRow in row.QueryChildRows(child.TableName))
            Console.WriteLine("  " + child.TableName + ": " + string.Join(", ", childRow.ItemArray));
    }
}
new CsvDataTableWriter().ExportDataTable(set.Tables[0], args[1]);
Console.WriteLine("written: " + args[1]);
return 0;
