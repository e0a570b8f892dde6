/*
 * Opens the real FormMain on a config with one import job and checks the title, ribbon, tree and
 * status bar. It also covers saving while dirty with a backup, the save question on exit,
 * reloading after an outside change, the links menu and about box, and that window bounds and dock
 * width survive a restart. Change gives every save test unsaved edits, and Pump runs the message
 * loop so timers and file watchers can fire.
 */
using Belveza.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTreeList;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FTP4ELOConfig.Tests
{
    // The jobs of the main window, driven on the real FormMain (needs DISPLAY).
    public class FormMainTests : FormMainTest
    {
        public FormMainTests() : base(Xml("Invoices"))
        {
        }

        private static string Xml(string alias) => "<Server><ImportDirectories><ImportDir><Id>1</Id><Alias>" + alias + "</Alias></ImportDir></ImportDirectories></Server>";

        /// <summary>
        /// Handles pending messages every 20 ms until the condition holds or time runs out. It
        /// never fails by itself, so callers assert afterwards.
        /// </summary>
        private static void Pump(Func<bool> until, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private void Change()
        {
            Program.ServerConfig.ImportDirectories[0].Alias = "Orders";
            // Marks the config dirty after the edit, which is what enables saving in the form.
            Program.ServerConfig.SetDirty();
        }

        [Fact]
        public void Start_ShowsTitleRibbonTreeRootFileNameAndVendorLogo()
        {
            using (FormMain form = Open())
            {
                Assert.Equal("FTP4ELO Config", form.Text);
                Assert.Equal(new[] { "Main", "Development" }, Field<RibbonControl>(form, "ribbon").Pages.Select(p => p.Text));
                Assert.Equal("FTP4ELO Configuration", Field<TreeList>(form, "tvExplorer").Nodes[0].GetDisplayText(0));
                Assert.Equal(ServerXml, Field<BarStaticItem>(form, "lblFileName").Caption);
                Assert.Equal(new Size(120, 24), ((Bitmap)Field<BarEditItem>(form, "btnSiteLink").EditValue).Size);
            }
        }

        [Fact]
        public void Save_EnabledWhileDirty_WritesKeepsBackupAndClears()
        {
            using (FormMain form = Open())
            {
                BarButtonItem save = Field<BarButtonItem>(form, "btnSave");
                Assert.False(save.Enabled);
                Change();
                Assert.True(save.Enabled);
                // A star in the title marks unsaved changes.
                Assert.Equal("FTP4ELO Config*", form.Text);

                save.PerformClick();
                Assert.False(save.Enabled || Program.ServerConfig.IsDirty);
                Assert.Equal("FTP4ELO Config", form.Text);
                Assert.Contains("Orders", File.ReadAllText(ServerXml));
                // The previous file is kept as .bak, so the backup still has the old alias.
                Assert.Contains("Invoices", File.ReadAllText(ServerXml + ".bak"));
            }
        }

        /// <summary>
        /// Yes saves and closes, No closes without saving, and Cancel keeps the form open with
        /// nothing saved.
        /// </summary>
        [Theory]
        [InlineData(DialogResult.Yes, true, true)]
        [InlineData(DialogResult.No, false, true)]
        [InlineData(DialogResult.Cancel, false, false)]
        public void Exit_WithUnsavedChanges_AsksToSave(DialogResult answer, bool saved, bool closed)
        {
            FormMain form = Open();
            Change();
            // The reply the next message box gets.
            m_answer = answer;
            Field<BarButtonItem>(form, "btnClose").PerformClick();
            Assert.Equal(new[] { "Do you want to save changes?" }, m_said);
            Assert.Equal(closed, form.IsDisposed);
            Assert.Equal(saved, File.ReadAllText(ServerXml).Contains("Orders"));
        }

        [Fact]
        public void ServerXmlChangedByAnotherUser_AsksToReload_OwnSaveAsksNothing()
        {
            using (FormMain form = Open())
            {
                Change();
                Field<BarButtonItem>(form, "btnSave").PerformClick();
                // Runs the message loop for 1.5 seconds after the form's own save, to show that
                // its own write asks nothing.
                Pump(() => false, 1500);
                Assert.Empty(m_said);

                // A write from outside the form brings the reload question, and afterwards the
                // config holds the new alias.
                File.WriteAllText(ServerXml, Xml("Payments"));
                Pump(() => m_said.Count > 0, 5000);
                Assert.NotEmpty(m_said);
                Assert.All(m_said, q => Assert.StartsWith("Server.xml has been modified by another user.", q));
                Assert.Equal("Payments", Program.ServerConfig.ImportDirectories[0].Alias);
            }
        }

        [Fact]
        public void About_AndDeveloperLinksMenuFromLinksFile()
        {
            using (FormMain form = Open())
            {
                BarSubItem links = Field<BarSubItem>(form, "mnuDevLinks");
                // The menu is built from the links file: three top entries, nested submenus, and a
                // download link for each JDK entry.
                Assert.Equal(new[] { "Documentation", "Tools", "JDK" }, links.ItemLinks.Select(l => l.Item.Caption));
                BarSubItem docs = (BarSubItem)links.ItemLinks[0].Item;
                Assert.Contains(docs.ItemLinks, l => l.Item is BarSubItem);
                BarSubItem jvm = (BarSubItem)links.ItemLinks[2].Item;
                Assert.All(jvm.ItemLinks, l => Assert.StartsWith("http://www.updates.example/downloads/", ((LinkURL)l.Item.Tag).File));

                string aboutText = null;
                // The about box is modal, so the callback reads its caption and closes it from
                // inside.
                Answer(() => Field<BarButtonItem>(form, "btnAbout").PerformClick(), about => { aboutText = about.Text; about.Close(); });
                Assert.Equal("About FTP4ELO", aboutText);
            }
        }

        [Fact]
        public void WindowPositionAndDockLayout_KeptForNextStart()
        {
            FormMain form = Open();
            form.Bounds = new Rectangle(40, 50, 1000, 760);
            Field<DockPanel>(form, "dockPanel1").Width = 300;
            // Lets pending layout messages run before the bounds are read; closing then stores
            // them for the next Open.
            Application.DoEvents();
            Rectangle bounds = form.Bounds;
            form.Close();

            using (FormMain again = Open())
            {
                Assert.Equal(bounds, again.Bounds);
                Assert.Equal(300, Field<DockPanel>(again, "dockPanel1").Width);
            }
        }
    }
}
