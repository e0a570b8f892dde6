/*
 * Calls the Development menu handlers of FormMain by reflection and checks the files, clipboard
 * text, child processes and messages (collected in m_said) that they produce. The constructor
 * opens one form per test. Every path a test creates is recorded in m_made, and Dispose removes
 * them all with a single rm after the base cleanup. Dialogs are answered through the callback
 * passed to Click.
 */
using Belveza.Ftp4Elo.Configuration;
using Belveza.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FTP4ELOConfig.Tests
{
    // The Development group's jobs on the real FormMain (needs DISPLAY, root, PostgreSQL).
    public class DevToolsTests : FormMainTest
    {
        /// <summary>
        /// Files and whole folders to delete on Dispose. Folders are removed with everything in
        /// them.
        /// </summary>
        private readonly List<string> m_made = new List<string>();
        private readonly FormMain m_form;

        public DevToolsTests() : base("<Server/>")
        {
            m_form = Open();
        }

        public override void Dispose()
        {
            base.Dispose();
            // One rm call removes every recorded path, each one single-quoted.
            Run("rm", "-rf '" + string.Join("' '", m_made) + "'");
        }

        private string Make(string path, string text = "")
        {
            // Creates missing parent folders first, then records the file for deletion.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            m_made.Add(path);
            return path;
        }

        /// <summary>
        /// Waits for the process to exit, so later steps see what it did.
        /// </summary>
        private static void Run(string file, string args) => Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }).WaitForExit();

        /// <summary>
        /// Polls for up to 15 seconds until a child process has written a non-empty log. If none
        /// appears, it returns an empty string so the assertion fails with a readable value.
        /// </summary>
        private static string Recorded(string log) => SpinWait.SpinUntil(() => File.Exists(log) && new FileInfo(log).Length > 0, 15000) ? File.ReadAllText(log) : "";

        // Runs a FormMain handler or OnKeyDown(keys); answer gets its dialog.
        private void Click(string handler, Action<Form> answer = null, Keys keys = 0) => Answer(() =>
            typeof(FormMain).GetMethod(handler ?? "OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_form, handler == null ? new object[] { new KeyEventArgs(keys) } : new object[2]), answer);

        [Fact]
        public void RelocateEclipseLibraries()
        {
            // Template for one user-library entry in a Java properties file: {0} is the library
            // name and {1} its archive list. Equals signs and colons are escaped with backslashes.
            string lib = @"org.eclipse.jdt.core.userLibrary.{0}=<?xml version\=""1.0""?>\n<userlibrary>{1}</userlibrary>";
            // The jar sits in a subfolder of the lib path, so relocation has to find it by file
            // name.
            Make(Ftp4EloGlobals.LibPath + "/sub/mail.jar");
            Make(Ftp4EloGlobals.SourcePath + "/p/.classpath", "<classpathentry path=\"org.eclipse.jdt.USER_LIBRARY/Mail\"/>");
            // The workspace folder itself is also removed on Dispose.
            m_made.Add(Ftp4EloGlobals.SourcePath);
            Action relocate = () => Click("btnAdjustEclipseLibraries_ItemClick", f => ((Button)f.AcceptButton).PerformClick());
            // On the first run no .metadata prefs exist yet, so the folder is refused as a
            // workspace.
            relocate();
            // Mail lists an old path to a jar that exists under lib and a jar that exists nowhere.
            // Gone lists only a missing jar.
            string prefs = Make(Ftp4EloGlobals.SourcePath + "/.metadata/.plugins/org.eclipse.core.runtime/.settings/org.eclipse.jdt.core.prefs",
                string.Format(lib, "Mail", @"<archive path\=""C\:/old/mail.jar""/><archive path\=""C\:/act.jar""/>") + "\n" + string.Format(lib, "Gone", @"<archive path\=""C\:/gone.jar""/>"));
            // The second run rewrites the prefs. Gone is dropped, Mail keeps its missing archive
            // and is reported incomplete, and the found jar now points into lib.
            relocate();

            Assert.Equal(new[] { "Selected folder is no eclipse workspace", "Eclipse Library relocation complete.\n\nLibraries removed: [Gone]\nIncomplete libs: [Mail]\n" }, m_said);
            // The rewritten XML puts each archive on an indented line and adds a space before the
            // closing slash.
            Assert.Equal(string.Format(lib, "Mail", @"\n  <archive path\=""" + Ftp4EloGlobals.LibPath + @"/sub/mail.jar"" />\n  <archive path\=""C\:/act.jar"" />\n") + @"\n", File.ReadAllText(prefs).Trim());
        }

        [Fact]
        public void OpenEclipse()
        {
            Assert.False(Directory.Exists("/eclipse"));
            // With no launcher present, the first click gives only the not-found message.
            Click("btnOpenEclipse_ItemClick");
            m_made.Add("/eclipse");
            // The launcher is a shell script that writes a log when it starts. It is made
            // executable, so the second click can start it.
            Run("chmod", "+x " + Make("/eclipse/eclipse", "#!/bin/sh\necho started > /eclipse/log\n"));
            Click("btnOpenEclipse_ItemClick");
            Assert.StartsWith("Eclipse IDE not found", Assert.Single(m_said));
            Assert.Equal("started\n", Recorded("/eclipse/log"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EncodePassword(bool ok)
        {
            // The clipboard is filled first, so a cancelled dialog can be shown to leave it
            // unchanged.
            Clipboard.SetText("before");
            Click("btnEncodePassword_ItemClick", f =>
            {
                f.Controls.OfType<TextBox>().Single().Text = "s3cret";
                ((Button)(ok ? f.AcceptButton : f.CancelButton)).PerformClick();
            });
            string clip = Clipboard.GetText();
            // On OK the message ends with the encrypted text, which decrypts back to the typed
            // password. On Cancel nothing is said.
            Assert.Equal(ok ? new[] { "Encrypted password has been copied to clipboard.\r\n" + clip } : new string[0], m_said);
            Assert.Equal(ok ? "s3cret" : "before", ok ? Utils.DecryptPassword(clip) : clip);
        }

        [Fact]
        public void QueryDesigner()
        {
            // A random port keeps this test's own PostgreSQL server clear of others. {K} and {M}
            // are filled from the property bag.
            string port = new Random().Next(20000, 40000).ToString(), pg = m_dir + "-pg", sql = "SELECT v, {K} FROM t WHERE k = {K} AND v > {M}";
            // Command prefix shared by start and stop. It runs as the postgres user with the
            // newest installed PostgreSQL bin folder first on PATH. The double quote is left open
            // so each caller appends the rest and closes it.
            string su = "postgres -c \"PATH=" + Directory.GetDirectories("/usr/lib/postgresql").Max() + "/bin:$PATH; pg_ctl -D " + pg;
            m_made.Add(pg);
            // Creates a trust-authenticated cluster for dev and starts it on the port, with its
            // socket inside the cluster folder. It then makes table t, where k is the text 1 to 3
            // and v is ten times that.
            Run("su", su.Replace("pg_ctl", "initdb") + " -U dev -A trust && pg_ctl -D " + pg + " -l " + pg + "/log -w -o '-p " + port + " -k " + pg + " -h 127.0.0.1' start && psql -h " + pg + " -p "
                + port + " -U dev postgres -c 'CREATE TABLE t AS SELECT n::text AS k, n * 10 AS v FROM generate_series(1, 3) n'\"");
            // The bag sets K = 2 and M = 10, so the query keeps k = '2' and v > 10. That is one
            // row, with v = 20 and K = 2.
            Make(Ftp4EloGlobals.PropertyBagsPath + "/bag" + port, "# test\nK = 2\nM = 10\n");
            // Loads a config whose only data source is that server.
            ServerConfig.FromFile(Make(m_dir + "/q.xml", "<Server><DataSources><DataSource><JdbcUrl>jdbc:postgresql://127.0.0.1:" + port
                + "/postgres?user=dev</JdbcUrl></DataSource></DataSources></Server>"));
            // The query saved below is recorded for deletion.
            m_made.Add(new DataQueryManager(null).QueriesPath + "/q" + port + ".sql");
            Click("btnQueryDesigner_ItemClick", f =>
            {
                Func<string, Control> c = name => f.Controls.Find(name, true)[0];
                Action<string> press = name => ((Button)c(name)).PerformClick();
                DataGridView grid = (DataGridView)c("gridResult");
                // The data source list shows the JDBC URL without its jdbc: prefix and query
                // string.
                m_said.Add(string.Join(" ", ((ComboBox)c("cbDataSource")).Items.Cast<object>()));
                c("cbPropertyBag").Text = "bag" + port;
                c("txtExpression").Text = sql;
                press("btnRun");
                m_said.Add(grid.RowCount + ": " + grid[0, 0].Value + " " + grid[1, 0].Value);
                c("cbExpression").Text = "q" + port;
                press("btnSave");
                // A broken statement shows the SQL state, message and position instead of rows.
                // btnOpen then loads the saved query text back.
                c("txtExpression").Text = "SELEC 1";
                press("btnRun");
                press("btnOpen");
                m_said.Add(c("txtExpression").Text);
                f.Close();
            });
            // Stops the cluster at once; its folder goes on Dispose.
            Run("su", su + " -m immediate stop\"");

            Assert.Equal(new[] { "postgresql://127.0.0.1:" + port + "/postgres", "1: 20 2", "42601: syntax error at or near \"SELEC\"\n\nPOSITION: 1", sql }, m_said);
        }

        [Fact]
        public void PowerShell()
        {
            // The recording program is installed under the executable name the handler starts.
            // Started that way, it writes its environment to the path plus .log.
            string recorder = typeof(RecordingTool.Program).Assembly.Location, ps = m_dir + "/ps/powershell_ise.exe";
            Run("install", "-D " + recorder + " " + ps);
            // The entry assembly, which the module folder is found from, is missing in the test
            // host, so the recorder is executed once here.
            if (Assembly.GetEntryAssembly() == null) // none in the test host
                AppDomain.CurrentDomain.ExecuteAssembly(recorder);
            // The PowerShell module folder sits beside the folder of the entry assembly.
            string modules = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)) + "/PowerShell";
            Make(modules + "/m.psm1");
            // The recorder's folder goes first on PATH, so the handler starts it. PSModulePath is
            // given a known value to check against.
            Environment.SetEnvironmentVariable("PATH", m_dir + "/ps:" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("PSModulePath", "/opt/ps");
            Click("btnPowerShell_ItemClick");
            // The handler adds the module folder to the existing PSModulePath after a semicolon
            // and passes the home path as DDI.HomeDir.
            Assert.Contains("PSModulePath: /opt/ps;" + modules + "\nDDI.HomeDir: " + Ftp4EloGlobals.HomePath + "\n", Recorded(ps + ".log"));
        }

        [Fact]
        public void PasteOutlookFiles()
        {
            string[] names = { "a.jar", "b.txt", "a.bat" };
            // a.bat already exists in the bin folder, but a.jar is deleted right after being made
            // and only its path stays recorded. Pasting should therefore create one file and
            // update the other.
            Make(Ftp4EloGlobals.BinPath + "/a.bat", "old");
            File.Delete(Make(Ftp4EloGlobals.LibPath + "/a.jar"));
            // Builds a FileGroupDescriptorW entry that names the three files, each name written as
            // UTF-16 into its own slot. FileContents holds one stream per file, and each stream's
            // body is the file's own name.
            byte[] descriptor = new byte[1780];
            descriptor[0] = 3;
            for (int i = 0; i < 3; i++)
                Encoding.Unicode.GetBytes(names[i]).CopyTo(descriptor, 76 + i * 592);
            DataObject data = new DataObject("FileGroupDescriptorW", new MemoryStream(descriptor));
            data.SetData("FileContents", names.Select(n => new MemoryStream(Encoding.ASCII.GetBytes(n))).ToArray());
            Clipboard.SetDataObject(data);
            // Ctrl+V goes through OnKeyDown. b.txt gets no line in the result and lands in neither
            // folder.
            Click(null, keys: Keys.Control | Keys.V);
            Clipboard.SetText("text");
            // Plain text on the clipboard gives the no file names message.
            Click(null, keys: Keys.Control | Keys.V);

            Assert.Equal(new[] { "a.jar --> CREATED\na.bat --> UPDATED\n", "no file names" }, m_said);
            Assert.Equal("a.jara.bat", File.ReadAllText(Ftp4EloGlobals.LibPath + "/a.jar") + File.ReadAllText(Ftp4EloGlobals.BinPath + "/a.bat"));
        }

        [Fact]
        public void CaptureHotkey()
        {
            // Screenshots go to the Personal folder. Files already there are excluded, so only the
            // new one is found.
            string docs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string[] before = Directory.GetFiles(docs, "Screenshot_*.png");
            Click(null, keys: Keys.Control | Keys.Shift | Keys.P);
            string file = Assert.Single(Directory.GetFiles(docs, "Screenshot_*.png").Except(before));
            m_made.Add(file);
            Assert.Equal(m_form.Size, new Bitmap(file).Size);
        }
    }
}
