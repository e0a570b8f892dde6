/*
 * Runs the form's support, update and JDK download handlers against a local download server that
 * serves the zips built in the constructor. The default web proxy points at that server, so the
 * form's downloads are answered from files under m_dir/dl. Every zip entry and the support tool
 * are copies of the recording tool, which writes its arguments and working directory to a .log
 * file next to itself; Read polls that file. Click opens a new form, invokes a private
 * btn…_ItemClick handler by reflection and confirms the dialog it shows. Messages the form reports
 * are checked in m_said.
 */
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FTP4ELOConfig.Tests
{
    // Support, update and JDK jobs on the real FormMain (needs DISPLAY).
    public class SupportUpdateTests : FormMainTest
    {
        /// <summary>
        /// The folder in the temp path that the update zip is expected to be extracted to, named
        /// like the zip without its extension.
        /// </summary>
        private readonly string m_extracted = Path.GetTempPath() + "ddi4elo_9.1.0.0_20250301";
        private readonly DownloadServer.Server m_server;
        /// <summary>
        /// m_tool is the path where the form looks for the support tool. m_recorder is the
        /// recording tool copied into every zip entry and later into m_tool.
        /// </summary>
        private readonly string m_tool = Ftp4EloConfigDashboard.SupportToolPath, m_recorder = typeof(RecordingTool.Program).Assembly.Location;

        public SupportUpdateTests() : base("<Server />")
        {
            // Cleaning first keeps leftovers from an earlier run from satisfying the assertions.
            Clean();
            // Three update channels (old, default and beta) each hold one zip, and only the
            // default one contains UpdateInstaller.exe. JDK 17 has one top folder, while JDK 21
            // has two, jdk-21.0.4 and b.
            Zip("ddi4elo/old/ddi4elo_0.5.0.0_20200101.zip", "a");
            Zip("ddi4elo/ddi4elo_9.1.0.0_20250301.zip", "UpdateInstaller.exe");
            Zip("ddi4elo/beta/ddi4elo_9.2.0.0_20250401.zip", "a");
            Zip("jdk/jdk-17.0.12_windows-x64.zip", "jdk-17.0.12/a");
            Zip("jdk/jdk-21.0.4_windows-x64.zip", "jdk-21.0.4/a", "b/c");
            // The port is passed as 0 and the real port is read back from Port.
            m_server = new DownloadServer.Server(m_dir + "/dl", 0);
            m_server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + m_server.Port);
            // FormMain names the entry assembly; a test domain has one once a Main ran
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(m_recorder);
        }

        protected override string ServerXml => m_dir + "/conf/server/Server.xml"; // logs are found from the home above conf/server

        public override void Dispose()
        {
            m_server.Stop();
            base.Dispose();
            Clean();
        }

        private void Clean()
        {
            // Also removes the Java, repository, bin and config folders that the downloads and the
            // support test create.
            foreach (string dir in new[] { m_extracted, Ftp4EloGlobals.JavaPath, Ftp4EloGlobals.RepositoryPath, Ftp4EloGlobals.BinPath, Ftp4EloGlobals.ConfigPath })
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
        }

        private void Zip(string path, params string[] entries)
        {
            path = m_dir + "/dl/" + path;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (string entry in entries)
                    zip.CreateEntryFromFile(m_recorder, entry);
        }

        /// <summary>
        /// Collects T from all descendants recursively. At each level the deeper controls come
        /// before the direct children, and the tests index RadioButtons by this order.
        /// </summary>
        private static List<T> All<T>(Control c) => c.Controls.Cast<Control>().SelectMany(All<T>).Concat(c.Controls.OfType<T>()).ToList();

        private void Click(string handler, Action<Form> answer)
        {
            // The handler's sender and event arguments are both passed as null. Each dialog gets
            // answer applied and is then closed with OK.
            using (FormMain form = Open())
                Answer(() => typeof(FormMain).GetMethod("btn" + handler + "_ItemClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[2]), dialog =>
                {
                    answer(dialog);
                    dialog.DialogResult = DialogResult.OK;
                });
        }

        /// <summary>
        /// Polls up to 15 seconds, because the tool runs as a separate process, and returns null if
        /// the log never gets content.
        /// </summary>
        private static string Read(string log) => SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllText(log) != "", 15000) ? File.ReadAllText(log) : null;

        [Fact]
        public void SupportTool_GetsNewestFiveLogs_OrGivesSearchPath()
        {
            Click("Support", null);
            // Before the tool exists, the only message is the path that was searched.
            Assert.Equal("Support tool not found. Search path:\r\n" + m_tool, Assert.Single(m_said));

            Directory.CreateDirectory(Ftp4EloGlobals.BinPath);
            File.Copy(m_recorder, m_tool);
            Directory.CreateDirectory(Ftp4EloGlobals.ConfigPath);
            // The appender file s.log is found next to the rotated logs s.log.0 to s.log.6, whose
            // ages are 0 to 6 hours. Only the five newest, 0 to 4, must be zipped.
            File.WriteAllText(Ftp4EloGlobals.LoggerConfigFile, "<c><appender><param name='File' value='s.log'/></appender></c>");
            string logs = m_dir + "/s.log.";
            for (int i = 0; i < 7; i++)
            {
                File.WriteAllText(logs + i, "");
                File.SetLastWriteTime(logs + i, DateTime.Now.AddHours(-i));
            }
            Click("Support", d => All<CheckBox>(d).ForEach(c => c.Checked = true));

            // The first seven tokens form the argument line. Path.GetFileName shortens the two zip
            // paths to names, and args[6] is the full LogFiles.zip path.
            string[] args = Read(m_tool + ".log").Split(' ', '\n');
            Assert.Equal("args: productname ftp4elo file Config.zip file LogFiles.zip", string.Join(" ", args.Take(7).Select(Path.GetFileName)));
            using (ZipArchive zip = ZipFile.OpenRead(args[6]))
                Assert.Equal(Enumerable.Range(0, 5).Select(i => "s.log." + i), zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            Directory.Delete(Path.GetDirectoryName(args[6]), true);
        }

        [Fact]
        public void UpdateCheck_OffersNewerNewestFirst_StartsInstaller()
        {
            Program.UpdateChannel = "beta,";
            List<string> offered = null;
            // Each radio button is recorded as its checked state followed by its version. The
            // second button, 9.1, is checked, so the install does not simply take the first offer.
            Click("Update", d => offered = All<RadioButton>(d).Select((r, i) => (r.Checked = i == 1) + r.Text.Split(' ')[0]).ToList());

            // With the channel set to "beta," the beta and default zips are offered, newest first,
            // and old is not.
            Assert.Equal(new[] { "False9.2.0.0", "True9.1.0.0" }, offered);
            Assert.StartsWith("Do you want to install update", Assert.Single(m_said));
            // The installer from the extracted zip must be started with the home as target and the
            // wait flag, and it must run in the extracted folder.
            Assert.Matches("^args: --postopenexe .+ --servicename FTP4ELO --targetdir " + Ftp4EloGlobals.HomePath + " --wait\r?\nworkdir: " + m_extracted,
                Read(m_extracted + "/UpdateInstaller.exe.log"));
        }

        [Theory]
        [InlineData("Update", "beta", 0, "File downloaded to: ~ddi4elo_9.2")]
        [InlineData("Update", "old", 0, "Your version is up to date!")]
        [InlineData("Update", "beta", -1, "Error while checking")]
        [InlineData("DownloadJDK", null, 0, "Downloaded JDK file/extracted to: @/java/jdk-17.0.12")]
        [InlineData("DownloadJDK", null, 1, "Downloaded JDK ZIP file to @/repository/jdk-21")]
        public void UpdateCheckAndJdkDownload_Report(string handler, string channel, int pick, string said)
        {
            if (pick < 0)
                m_server.Stop();
            Program.UpdateChannel = channel;
            Click(handler, d => All<RadioButton>(d)[pick].Checked = true);

            // The expected text has ~ replaced by the temp path and @ by the home path before
            // comparing.
            Assert.StartsWith(said.Replace("~", Path.GetTempPath()).Replace("@", Ftp4EloGlobals.HomePath), Assert.Single(m_said));
            // Only the JDK 17 zip, with a single top folder, is extracted into java. The JDK 21
            // zip is only stored in the repository.
            Assert.Equal(said.Contains("java"), File.Exists(Ftp4EloGlobals.JavaPath + "/jdk-17.0.12/a"));
        }
    }
}
