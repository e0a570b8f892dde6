/*
 * Drives the real main form, loaded with a two-job server XML and a mail JSON file, and reaches
 * its private controls by field name through Field. Choose focuses a child node of the navigation
 * tree and returns the control held in the active dock panel's Tag, so each test works on the
 * panel the form itself opened. Dialogs the form raises are answered through Answer. Edit uses it
 * to change the ImportDir shown in the job editor's property grid and then press OK or Cancel.
 * Tests then check the in-memory ServerConfig, its IsDirty flag, the open tabs or what Save wrote
 * to disk.
 */
using Belveza.Ftp4Elo.Configuration;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FTP4ELOConfig.Tests
{
    // Tree, dock panels, New/Edit/Delete on the real FormMain (needs DISPLAY).
    public class NavigationTests : FormMainTest
    {
        /// <summary>
        /// The XML holds two jobs, Invoices at row 0 and Orders at row 1, and the row indices and
        /// expected lists below depend on that order.
        /// </summary>
        public NavigationTests() : base("<Server><ImportDirectories><ImportDir><Alias>Invoices</Alias></ImportDir><ImportDir><Alias>Orders</Alias></ImportDir></ImportDirectories></Server>")
        {
            // Writing mail.json goes with the third tree node, "mail", that the tests expect under
            // the root, and "{}" is an empty JSON object.
            File.WriteAllText(Path.Combine(m_dir, "mail.json"), "{}");
        }

        /// <summary>
        /// Only the children of the first root node are searched, and First throws if no caption
        /// matches. Setting FocusedNode is what makes the form open or activate the panel, so
        /// ActivePanel is read right after it.
        /// </summary>
        private static Control Choose(FormMain form, string caption)
        {
            TreeList tree = Field<TreeList>(form, "tvExplorer");
            tree.FocusedNode = tree.Nodes[0].Nodes.First(n => n.GetDisplayText(0) == caption);
            return (Control)Field<DockManager>(form, "dockManager1").ActivePanel.Tag;
        }

        /// <summary>
        /// Panel texts are in dock manager order and include the Navigation panel.
        /// </summary>
        private static string[] Tabs(FormMain form) => Field<DockManager>(form, "dockManager1").Panels.Select(p => p.Text).ToArray();

        /// <summary>
        /// The grid is taken to be the panel's first child. Clearing the selection first makes the
        /// given row the only selected one for Edit and Delete.
        /// </summary>
        private static void Select(Control jobs, int row)
        {
            DataGridView grid = (DataGridView)jobs.Controls[0];
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
        }

        private static void Click(FormMain form, string item) => Field<BarButtonItem>(form, item).PerformClick();

        // Clicks the item and answers the job editor: change, then OK or Cancel.
        private static void Edit(FormMain form, string item, Action<ImportDir> change, bool ok = true) => Answer(() => Click(form, item), f =>
        {
            // The editor must hold exactly one PropertyGrid, and its SelectedObject is the
            // ImportDir being edited.
            change((ImportDir)f.Controls.OfType<PropertyGrid>().Single().SelectedObject);
            ((Button)(ok ? f.AcceptButton : f.CancelButton)).PerformClick();
        });

        /// <summary>
        /// Choosing Import jobs again must return the same control, so a second choice brings the
        /// open panel forward instead of adding a tab. The mail node is listed but never chosen, so
        /// it gets no tab.
        /// </summary>
        [Fact]
        public void Tree_ShowsParts_ChoosingOpensOrBringsForward()
        {
            using (FormMain form = Open())
            {
                Assert.Equal(new[] { "Import jobs", "Service FTP4ELO", "mail" }, Field<TreeList>(form, "tvExplorer").Nodes[0].Nodes.Select(n => n.GetDisplayText(0)));
                Control jobs = Choose(form, "Import jobs");
                Choose(form, "Service FTP4ELO");
                Assert.Same(jobs, Choose(form, "Import jobs"));
                Assert.Equal(new[] { "Navigation", "Import jobs", "Service FTP4ELO" }, Tabs(form));
            }
        }

        [Fact]
        public void NewEditDelete_WhereSupported_ChangeJobs_SaveWrites()
        {
            using (FormMain form = Open())
            {
                // Edit is hidden while the service panel is active and enabled for the jobs panel,
                // so the toolbar follows the active panel.
                BarButtonItem edit = Field<BarButtonItem>(form, "btnEdit");
                Choose(form, "Service FTP4ELO");
                Assert.Equal(BarItemVisibility.Never, edit.Visibility);
                Control jobs = Choose(form, "Import jobs");
                Assert.True(edit.Enabled);

                // New appends Payments after the two loaded jobs.
                Edit(form, "btnNew", job => { job.Alias = "Payments"; job.Path = "/in"; });
                Select(jobs, 0);
                // -1 is a marker. After the edit, ListChanged must have reported index 0, so only
                // the edited row is refreshed.
                int redrawn = -1;
                ((BindingSource)((DataGridView)jobs.Controls[0]).DataSource).ListChanged += (s, e) => redrawn = e.NewIndex;
                Edit(form, "btnEdit", job => job.Alias = "Invoices2");
                Assert.Equal(0, redrawn);
                // Row 1 is Orders, so deleting it leaves Invoices2 and Payments. The saved file is
                // read back with alias and path joined, and Invoices2 has no path.
                Select(jobs, 1);
                Click(form, "btnDelete");
                Click(form, "btnSave");
                Assert.Equal(new[] { "Invoices2", "Payments/in" }, ServerConfig.FromFile(ServerXml).ImportDirectories.Select(d => d.Alias + d.Path));
            }
        }

        /// <summary>
        /// New and Edit cancel the editor. m_answer is set to No before the click, so a
        /// confirmation raised by Delete is answered No.
        /// </summary>
        [Theory]
        [InlineData("btnNew")]
        [InlineData("btnEdit")]
        [InlineData("btnDelete")]
        public void CancelledOrRefused_ChangesNothing(string button)
        {
            using (FormMain form = Open())
            {
                Select(Choose(form, "Import jobs"), 0);
                m_answer = DialogResult.No;
                Edit(form, button, job => job.Alias = "X", false);
                Assert.Equal(new[] { "Invoices", "Orders" }, Program.ServerConfig.ImportDirectories.Select(d => d.Alias));
                Assert.False(Program.ServerConfig.IsDirty);
            }
        }

        [Fact]
        public void CellLeftUnchanged_NotDirty_TypedChangeIs()
        {
            using (FormMain form = Open())
            {
                DataGridView grid = (DataGridView)Choose(form, "Import jobs").Controls[0];
                // null leaves the cell in edit mode without typing, and "x" types text. Moving
                // CurrentCell to another cell ends the edit. The untouched pass runs first, while
                // the config is still clean, so IsDirty must stay false and then turn true only
                // after typing.
                foreach (string typed in new[] { null, "x" })
                {
                    grid.CurrentCell = grid[grid.Columns["Path"].Index, 1];
                    grid.BeginEdit(true);
                    if (typed != null)
                        grid.EditingControl.Text = typed;
                    grid.CurrentCell = grid[0, 0];
                    Assert.Equal(typed != null, Program.ServerConfig.IsDirty);
                }
            }
        }

        [Fact]
        public void JsonConfig_PasswordStoredEncrypted_Saved()
        {
            using (FormMain form = Open())
            {
                object config = ((PropertyGrid)Choose(form, "mail")).SelectedObject;
                // The password is set through the same property descriptor a PropertyGrid uses,
                // and that alone must enable Save.
                TypeDescriptor.GetProperties(config)["Password"].SetValue(config, "Secret1");
                Assert.True(Field<BarButtonItem>(form, "btnSave").Enabled);
                Click(form, "btnSave");
                string json = File.ReadAllText(Path.Combine(m_dir, "mail.json"));
                // The saved JSON holds the password behind an {AES} prefix and never as plain
                // text.
                Assert.Contains("\"Password\": \"{AES}", json);
                Assert.DoesNotContain("Secret1", json);
            }
        }

        [Fact]
        public void OpenPanels_RestoredAtNextStart()
        {
            // This form is closed without a using block. The next Open must show the same panels
            // in the same order.
            FormMain form = Open();
            Choose(form, "Import jobs");
            Choose(form, "mail");
            form.Close();

            using (FormMain again = Open())
            {
                Assert.Equal(new[] { "Navigation", "Import jobs", "mail" }, Tabs(again));
            }
        }

        [Fact]
        public void CloseAll_LeavesNavigation()
        {
            using (FormMain form = Open())
            {
                Choose(form, "Import jobs");
                Choose(form, "mail");
                DockManager docks = Field<DockManager>(form, "dockManager1");
                DXMenuItem closeAll = null;
                // The menu is captured when it opens, and its last item is taken as Close All.
                docks.PopupMenuShowing += (sender, e) => closeAll = e.Menu.Items.Last();
                // The active panel's grandparent is taken as the tab control, and tab 1 is
                // right-clicked.
                TabControl tabs = (TabControl)docks.ActivePanel.Parent.Parent;
                Rectangle tab = tabs.GetTabRect(1);
                // OnMouseUp is protected, so it is invoked by reflection with a right-button
                // release two pixels inside the tab to open the menu.
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Right, 1, tab.X + 2, tab.Y + 2, 0) });
                ((EventHandler)typeof(DXMenuItem).GetField("Click", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(closeAll))(closeAll, EventArgs.Empty);
                Assert.Equal(new[] { "Navigation" }, Tabs(form));
            }
        }

        [Fact]
        public void ServicePanel_ShowsStateOrError()
        {
            using (FormMain form = Open())
            {
                // The service panel holds exactly one Label, and here its text must start with the
                // error form.
                Assert.StartsWith("Service FTP4ELO: error: ", Choose(form, "Service FTP4ELO").Controls.OfType<Label>().Single().Text);
            }
        }
    }
}
