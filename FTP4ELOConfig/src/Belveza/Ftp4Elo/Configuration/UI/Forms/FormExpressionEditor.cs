/*
 * Extends the shared expression editor so it can run SQL against the server's data sources. On
 * load it fills the data source list, a property bag list whose first entry is empty, and the
 * saved query names. Open and Save read and write name.sql files in ExpressionDir. RunExpression
 * turns each {Name} in the text into an @Name command parameter whose value comes from the chosen
 * bag, opens a connection from the chosen DataSource and loads the result into the grid. Any error
 * on the way, such as a placeholder without a value, is shown in an alert instead of being thrown.
 */
using Belveza.Forms;
using CYMEVEL.Data.Common;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belveza.Ftp4Elo.Configuration.UI.Forms
{
    /// <summary>
    /// The expression editor with the server's data sources, the queries saved in ExpressionDir (name.sql) and the
    /// property bags of PropertyBagsDir (files of name=value lines), whose values fill a query's {Name}
    /// placeholders as command parameters.
    /// </summary>
    public class FormExpressionEditor : Belveza.Parsers.Expressions.UI.FormExpressionEditor
    {
        /// <summary>
        /// A placeholder is a name of word characters in braces, such as {CustomerId}; other braces
        /// are left alone.
        /// </summary>
        private static readonly Regex s_placeholder = new Regex(@"\{(\w+)\}");

        public FormExpressionEditor(ExpressionEditorViewMode viewMode, bool editable)
            : base(viewMode, editable)
        {
        }

        /// <summary>
        /// Must be set before the form loads, because OnLoad reads it without a null check.
        /// </summary>
        public DataSourceList DataSourceList { get; set; }

        public string ExpressionDir { get; set; }

        public string PropertyBagsDir { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            cbDataSource.Items.AddRange(DataSourceList.ToArray());
            if (cbDataSource.Items.Count != 0)
                cbDataSource.SelectedIndex = 0;
            // The empty first entry means no bag: readPropertyBag then returns an empty
            // dictionary, so any placeholder makes the run fail.
            cbPropertyBag.Items.Add("");
            if (Directory.Exists(PropertyBagsDir))
                cbPropertyBag.Items.AddRange(Directory.GetFiles(PropertyBagsDir).Select(Path.GetFileName).ToArray());
            cbPropertyBag.SelectedIndex = 0;
            listQueries();
        }

        protected override void OpenExpression()
        {
            // The name is trimmed, so spaces around it in the box do not change which file is
            // used; Save trims the same way.
            string file = Path.Combine(ExpressionDir, cbExpression.Text.Trim() + ".sql");
            if (File.Exists(file))
                txtExpression.Text = File.ReadAllText(file);
            else
                DialogTools.ShowAlertBox("No saved query of that name", null, false);
        }

        protected override void SaveExpression()
        {
            string name = cbExpression.Text.Trim();
            if (name.Length == 0)
            {
                DialogTools.ShowAlertBox("Enter a name for the query", null, false);
                return;
            }

            // Creates the folder on the first save, and a query of the same name is overwritten
            // without asking.
            Directory.CreateDirectory(ExpressionDir);
            File.WriteAllText(Path.Combine(ExpressionDir, name + ".sql"), txtExpression.Text);
            listQueries();
            // The name is set again after the list is rebuilt, so the box keeps showing the query
            // just saved.
            cbExpression.Text = name;
        }

        protected override void RunExpression()
        {
            // Null when nothing is chosen, which includes the case where there are no data
            // sources.
            CYMEVEL.Data.Common.DataSource source = cbDataSource.SelectedItem as CYMEVEL.Data.Common.DataSource;
            if (source == null)
            {
                DialogTools.ShowAlertBox("No data source chosen", null, false);
                return;
            }

            try
            {
                Dictionary<string, string> bag = readPropertyBag();
                using (DbConnection connection = source.CreateConnection())
                using (DbCommand command = connection.CreateCommand())
                {
                    // Each placeholder becomes @Name, and the value itself never enters the SQL
                    // text. With Id=7 in the bag, WHERE a = {Id} OR b = {Id} becomes WHERE a = @Id
                    // OR b = @Id with one parameter Id of "7", because the Contains check adds
                    // each name only once.
                    command.CommandText = s_placeholder.Replace(txtExpression.Text, match =>
                    {
                        string name = match.Groups[1].Value, value;
                        // The bag's default comparer is case-sensitive, so {id} does not find a
                        // bag line Id=7.
                        if (!bag.TryGetValue(name, out value))
                            throw new KeyNotFoundException("The property bag has no value for " + match.Value);
                        if (!command.Parameters.Contains(name))
                        {
                            DbParameter parameter = command.CreateParameter();
                            parameter.ParameterName = name;
                            // Values are always the strings read from the bag; any conversion is
                            // left to the provider and the server.
                            parameter.Value = value;
                            if (parameter is NpgsqlParameter)
                                ((NpgsqlParameter)parameter).NpgsqlDbType = NpgsqlDbType.Unknown; // the server infers its type
                            command.Parameters.Add(parameter);
                        }
                        return "@" + name;
                    });

                    // The connection is opened only after the text is built, so a missing bag
                    // value fails before any connection is made.
                    connection.Open();
                    DataTable table = new DataTable();
                    using (DbDataReader reader = command.ExecuteReader())
                        table.Load(reader);
                    // Each run replaces the grid's table, and a failed run leaves the previous
                    // result in place.
                    gridResult.DataSource = table;
                }
            }
            catch (Exception ex)
            {
                DialogTools.ShowAlertBox(ex.Message, null, false);
            }
        }

        /// <summary>
        /// Reads name=value lines from the chosen bag file. Lines without '=' are skipped, and so
        /// are lines whose text starts with #. Only the first '=' splits a line, so values may
        /// contain '='. Names and values are trimmed, and a later line with the same name wins. For
        /// example " Id = 7 " gives Id → 7, and url=a=b gives url → a=b.
        /// </summary>
        private Dictionary<string, string> readPropertyBag()
        {
            Dictionary<string, string> bag = new Dictionary<string, string>();
            if (cbPropertyBag.Text.Length != 0)
            {
                foreach (string[] pair in File.ReadAllLines(Path.Combine(PropertyBagsDir, cbPropertyBag.Text)).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && !p[0].StartsWith("#")))
                    bag[pair[0].Trim()] = pair[1].Trim();
            }
            return bag;
        }

        private void listQueries()
        {
            // Queries are listed by file name without the .sql extension and sorted with the
            // default string comparison.
            cbExpression.Items.Clear();
            if (Directory.Exists(ExpressionDir))
                cbExpression.Items.AddRange(Directory.GetFiles(ExpressionDir, "*.sql").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray());
        }
    }
}
