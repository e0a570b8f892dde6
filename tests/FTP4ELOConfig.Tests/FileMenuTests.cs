/*
 * Clicks the File menu items of FormMain against a config with two import jobs and a data source
 * with a password, then checks the zip, text, XML and PDF files they write. The constructor puts a
 * script in the config folder and a subfolder in the export folder before opening the form.
 * Dispose deletes the export folder after the base cleanup. Click accepts every dialog from a
 * timer, and m_check lets a test set checkboxes first.
 */
using Belveza.Forms;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.UI;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using PdfSharp.Pdf.IO;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace FTP4ELOConfig.Tests
{
    // The File group's jobs on the real FormMain (needs DISPLAY).
    public class FileMenuTests : FormMainTest
    {
        private readonly string m_docs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// The export folder the form writes to, deleted with everything in it after each test.
        /// </summary>
        private readonly string m_export = Ftp4EloGlobals.ExportPath;
        private readonly FormMain m_form;
        /// <summary>
        /// Runs on a CheckButtonDialog before it is accepted. Only the import test sets it.
        /// </summary>
        private Action<Form> m_check;

        /// <summary>
        /// The second job's alias holds a slash, which the export turns into an underscore in the
        /// folder name.
        /// </summary>
        public FileMenuTests() : base("<Server><ImportDirectories><ImportDir><Id>1</Id><Alias>Invoices</Alias></ImportDir><ImportDir><Id>2</Id><Alias>In/Out</Alias>" +
            "<Path>io</Path></ImportDir></ImportDirectories><DataSources><DataSource><JdbcUrl>jdbc:h2:erp</JdbcUrl><Password>secret42</Password></DataSource></DataSources></Server>")
        {
            Directory.CreateDirectory(Path.Combine(m_dir, "scripts"));
            Directory.CreateDirectory(Path.Combine(m_export, "x"));
            File.WriteAllText(Path.Combine(m_dir, "scripts", "a.js"), "");
            m_form = Open();
        }

        public override void Dispose()
        {
            base.Dispose();
            Directory.Delete(m_export, true);
        }

        private static ServerConfig Config => Program.ServerConfig;

        private T Field<T>(string name) => Field<T>(m_form, name);

        // Accepts each dialog; opening the result fails under Mono.
        private void Click(string item)
        {
            // PerformClick blocks while a modal dialog is open, and this 100 ms timer keeps firing
            // meanwhile so it can find and accept each dialog.
            using (Timer timer = new Timer { Interval = 100, Enabled = true })
            {
                Form answered = null;
                timer.Tick += (sender, e) =>
                {
                    // Takes the newest visible form that is neither the main window nor the dialog
                    // already accepted, so a closing dialog is not clicked twice.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != m_form && f != answered && f.Visible);
                    if (dialog is CheckButtonDialog)
                        m_check(dialog);
                    if (dialog != null)
                        ((IButtonControl)(answered = dialog).AcceptButton).PerformClick();
                };
                try
                {
                    Field<BarItem>(item).PerformClick();
                }
                catch (Win32Exception)
                {
                }
            }
        }

        [Fact]
        public void ConfigAsZip_HoldsFolder_ErrorShown()
        {
            // The exporter is private, so reflection calls it with a target file to reach cases
            // the menu item can't.
            Action<string> export = file => typeof(FormMain).GetMethod("exportConfigDirAsZip", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_form, new object[] { file, false });
            Click("miExportConfigAsZip");
            string made = Directory.GetFiles(m_dir, "ExportConfig_*.zip").Single();
            export(made); // once more onto the same zip
            using (ZipArchive zip = ZipFile.OpenRead(made))
                Assert.Equal(new[] { "scripts/a.js", "Server.xml" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            Assert.Equal(new[] { "ZIP file has been created!", "ZIP file has been created!" }, m_said);

            // A target in a missing folder makes the export show an error message, not throw.
            export(Path.Combine(m_dir, "no", "x.zip"));
            Assert.StartsWith("Error while exporting to ZIP:", m_said.Last());
        }

        [Fact]
        public void EnvironmentAsText_SortedNameTabValue()
        {
            Click("miExportEnvAsText");
            string[] lines = File.ReadAllLines(Path.Combine(m_docs, "DDIEnv.txt"));
            // The file is deleted before the asserts, so a failed check leaves nothing behind.
            File.Delete(Path.Combine(m_docs, "DDIEnv.txt"));
            Assert.Contains(lines, l => l.StartsWith("env.PATH\t"));
            Assert.Contains("sys.ServerConfigFile\t" + Config.FileName, lines);
            // Each line is a prefixed name, a tab and a value, sorted by name.
            Assert.Equal(lines.OrderBy(l => l.Split('\t')[0]), lines);
        }

        [Fact]
        public void ExportImportJobs_SelectedAsFiles_NeedsList()
        {
            Click("miExportImportJobs");
            // With the import job list not focused, the export refuses with a message.
            Assert.Equal("Import job control not focused", m_said.Single());

            // Focusing the first child of the tree root shows the job grid, and only the second
            // row is selected.
            Field<TreeList>("tvExplorer").FocusedNode = Field<TreeList>("tvExplorer").Nodes[0].Nodes[0];
            DataGridView grid = (DataGridView)Ftp4EloConfigDashboard.GetInstance().ControlImportDirs.Controls[0];
            grid.ClearSelection();
            grid.Rows[1].Selected = true;
            Click("miExportImportJobs");
            Assert.Single(Directory.GetFiles(m_export, "*.xml", SearchOption.AllDirectories));
            // Each job is written as Id.xml inside a folder named by its alias, under one
            // ImportJobs_Export_ folder.
            Assert.Equal("io", ImportDir.FromFile(Path.Combine(Directory.GetDirectories(m_export, "ImportJobs_Export_*").Single(), "In_Out", "2.xml")).Path);
        }

        [Fact]
        public void ImportJob_CheckedOnesReplaceOrJoin()
        {
            // Job 1 already exists and lies in a subfolder, while job 3 is new and lies at the
            // top. The import finds both.
            new ImportDir { Id = "1", Alias = "Invoices", Path = "new" }.Save(Path.Combine(m_export, "x", "1.xml"));
            new ImportDir { Id = "3", Alias = "Payments" }.Save(Path.Combine(m_export, "3.xml"));
            string shown = null;
            // Records each box's label and state, then checks the first unchecked box, which here
            // is the existing Invoices job.
            m_check = dialog =>
            {
                CheckBox[] boxes = dialog.Controls[0].Controls.OfType<CheckBox>().ToArray();
                shown = string.Join(",", boxes.Select(b => b.Text + "=" + b.Checked).OrderBy(t => t));
                boxes.First(b => !b.Checked).Checked = true;
            };
            Field<TreeList>("tvExplorer").FocusedNode = Field<TreeList>("tvExplorer").Nodes[0].Nodes[0];
            Click("miImportImportJob");
            // New jobs come preselected. Existing ones are unchecked and labelled as to be
            // overwritten.
            Assert.Equal("Invoices (will be overwritten)=False,Payments=True", shown);
            // The grid rows are bound to the config's own job objects.
            Assert.Equal(Config.ImportDirectories, ((DataGridView)Ftp4EloConfigDashboard.GetInstance().ControlImportDirs.Controls[0]).Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem));
            // Invoices took the imported path, Payments was added with no path, and In/Out kept
            // its own.
            Assert.Equal("In/Out io,Invoices new,Payments ", string.Join(",", Config.ImportDirectories.Select(j => j.Alias + " " + j.Path).OrderBy(t => t)));
            Assert.True(Config.IsDirty);
        }

        [Fact]
        public void Documentation_PdfWithoutPasswords()
        {
            Click("miDocumentation");
            // The newest DDIDoc PDF in the Personal folder is the one this click made.
            string file = Directory.GetFiles(m_docs, "DDIDoc_*.pdf").OrderBy(File.GetLastWriteTime).Last();
            // Reads the decompressed content stream of page one as ASCII so its text can be
            // searched.
            string text = Encoding.ASCII.GetString(PdfReader.Open(file).Pages[0].Contents.CreateSingleContent().Stream.UnfilteredValue);
            File.Delete(file);
            foreach (string part in new[] { Config.FileName, "Invoices", "Path: io", "jdbc:h2:erp" })
                Assert.Contains(part, text);
            // The data source password must not appear in the document.
            Assert.DoesNotContain("secret42", text);
        }
    }
}
