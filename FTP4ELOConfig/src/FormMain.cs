/*
 * Main ribbon window of the configuration tool. The constructor builds a navigation tree and hands
 * its root, the dock manager and the loaded server config to a dashboard object, which fills the
 * tree, opens editor panels and decides which of the New, Edit and Delete actions apply. The dirty
 * flags of the server config and the shared config store drive one handler, which keeps the Save
 * button and a trailing asterisk in the title in step. A FileSystemWatcher on the server config
 * file queues external changes onto the UI thread and asks the user whether to reload. Before the
 * layout is saved, each docked panel's Text is rewritten to a key that OnLoad can turn back into a
 * control, so panel contents come back in the next session.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using iwantedue.Windows.Forms;
using Newtonsoft.Json;
using Belveza.Diagnostics.Loggers.Log4j;
using Belveza.Forms;
using Belveza.Ftp4Elo.Configuration;
using Belveza.Ftp4Elo.Configuration.UI;
using Belveza.Ftp4Elo.Configuration.UI.Controls;
using Belveza.Ftp4Elo.Configuration.UI.Forms;
using Belveza.Ftp4lo.Configuration.Reporting;
using Belveza.Parsers.Expressions;
using Belveza.Runtime.InteropServices.MAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FTP4ELOConfig
{
    /// <summary>
    /// Requires Program.ServerConfig to be loaded before construction, because the constructor
    /// reads its FileName and subscribes to its dirty event without a null check.
    /// </summary>
    public class FormMain : RibbonForm
    {
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.Utils.ImageCollection imageCollection2;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarStaticItem lblFileName;
        /// <summary>
        /// Shows the vendor logo in the status bar, and pressing it opens the branding's vendor
        /// URL. The picture is set in the constructor.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem btnSiteLink;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraBars.BarButtonItem btnSave;
        private DevExpress.XtraBars.BarButtonItem btnClose;
        private DevExpress.XtraBars.BarButtonItem btnAbout;
        private DevExpress.XtraBars.BarButtonItem btnInternet;
        private DevExpress.XtraBars.BarButtonItem btnNew;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup2;
        private DevExpress.XtraBars.BarButtonItem btnEdit;
        private DevExpress.XtraBars.BarButtonItem btnDelete;
        private DevExpress.XtraBars.BarSubItem miExport;
        private DevExpress.XtraBars.BarButtonItem miExportConfigAsZip;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup3;
        private DevExpress.XtraBars.BarButtonItem btnSupport;
        private DevExpress.XtraBars.BarButtonItem btnUpdate;
        private DevExpress.XtraBars.BarButtonItem miDocumentation;
        private DevExpress.XtraBars.BarButtonItem miExportEnvAsText;
        private DevExpress.XtraBars.BarButtonItem miExportImportJobs;
        private DevExpress.XtraBars.BarButtonItem btnAdjustEclipseLibraries;
        private DevExpress.XtraBars.BarButtonItem btnOpenEclipse;
        private DevExpress.XtraBars.BarSubItem mnuDevLinks;
        private DevExpress.XtraBars.BarSubItem miImport;
        private DevExpress.XtraBars.BarButtonItem miImportImportJob;
        private DevExpress.XtraBars.BarButtonItem btnEncodePassword;
        private DevExpress.XtraBars.BarButtonItem btnQueryDesigner;
        private DevExpress.XtraBars.BarButtonItem btnDownloadJDK;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        /// <summary>
        /// The navigation panel that hosts tvExplorer. CloseAllDockTabs excludes it by reference,
        /// so it stays open when every editor tab is closed.
        /// </summary>
        private DevExpress.XtraBars.Docking.DockPanel dockPanel1;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        private DevExpress.XtraBars.Ribbon.RibbonPage rpMain;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraTreeList.TreeList tvExplorer;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraBars.BarButtonItem iExit;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpGrpExit;
        private System.Windows.Forms.ImageList ilTreeView;
        private System.Windows.Forms.Timer tmrInitSockets;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup3;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup4;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rgSupport;
        private DevExpress.XtraBars.Ribbon.RibbonPage rpDevelopment;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup5;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgDevLinks;
        /// <summary>
        /// Captures and restores the form layout under workspaceName in layoutFile. OnFormClosed
        /// saves it and OnLoad applies it.
        /// </summary>
        private DevExpress.Utils.WorkspaceManager workspaceManager1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgUtils;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rbgGroup;
        private DevExpress.XtraBars.BarButtonItem btnPowerShell;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgPowerShell;

        public FormMain()
        {
            InitializeComponent();
            ScreenCapture.RegisterHotKey(this);
            // The designed size becomes the smallest size the user can shrink the window to.
            MinimumSize = Size;
            // Shows the config path in the status bar. ReloadServerConfig sets it again whenever
            // Program.ServerConfig is replaced.
            lblFileName.Caption = Program.ServerConfig.FileName;
            // The form icon is stored under the key "mainicon" at 16x16, so the root node below
            // can look it up by key through EnsureImageIndex instead of by a fixed position.
            ilTreeView.Images.Add("mainicon", new Icon(this.Icon, 16, 16));
            UiIconHelper.EnsureTreeIcons(ilTreeView);
            UiIconHelper.ApplyCommonActionIcons(new BarItem[] { btnNew, btnEdit, btnDelete });

            tvExplorer.SelectImageList = ilTreeView;
            tvExplorer.StateImageList = ilTreeView;
            tvExplorer.OptionsBehavior.Editable = false;
            tvExplorer.OptionsView.ShowColumns = false;
            tvExplorer.OptionsView.ShowIndicator = false;
            tvExplorer.OptionsView.ShowHorzLines = false;
            tvExplorer.OptionsView.ShowVertLines = false;
            tvExplorer.OptionsBehavior.EnableFiltering = false;
            tvExplorer.OptionsSelection.EnableAppearanceFocusedRow = true;
            tvExplorer.OptionsSelection.EnableAppearanceFocusedCell = false;
            // The focused row and the hide-selection row use the same light blue, so the selected
            // node stays highlighted while focus is in a docked editor.
            tvExplorer.Appearance.FocusedRow.BackColor = Color.FromArgb(215, 232, 255);
            tvExplorer.Appearance.FocusedRow.ForeColor = Color.Black;
            tvExplorer.Appearance.FocusedRow.Options.UseBackColor = true;
            tvExplorer.Appearance.FocusedRow.Options.UseForeColor = true;
            tvExplorer.Appearance.HideSelectionRow.BackColor = Color.FromArgb(215, 232, 255);
            tvExplorer.Appearance.HideSelectionRow.ForeColor = Color.Black;
            tvExplorer.Appearance.HideSelectionRow.Options.UseBackColor = true;
            tvExplorer.Appearance.HideSelectionRow.Options.UseForeColor = true;

            // This subscription lets dockManager1_PopupMenuShowing add a "Close all" entry to the
            // dock manager's context menu.
            dockManager1.PopupMenuShowing += new DevExpress.XtraBars.Docking.PopupMenuShowingEventHandler(dockManager1_PopupMenuShowing);

            // The designer already adds treeListColumn1, so this column is added only when the
            // designed column set is empty. AppendNode below needs at least one column to hold the
            // node caption.
            if (tvExplorer.Columns.Count == 0)
            {
                tvExplorer.Columns.Add(new TreeListColumn { Caption = "Navigation", FieldName = "Caption", Visible = true, VisibleIndex = 0 });
            }

            // The dashboard is created before the captions are formatted, because Text, btnAbout
            // and btnInternet carry a {0} placeholder from the designer. For example, "{0} Config"
            // becomes the branding's product name followed by " Config".
            m_ftp4EloDashboard = new Ftp4EloConfigDashboard();
            Text = string.Format(Text, m_ftp4EloDashboard.Branding.ProductName);
            btnAbout.Caption = string.Format(btnAbout.Caption, m_ftp4EloDashboard.Branding.ProductName);
            btnInternet.Caption = string.Format(btnInternet.Caption, m_ftp4EloDashboard.Branding.VendorName);

            // Passing null as the parent makes this the single top-level node. Every navigation
            // entry the dashboard adds hangs below it.
            TreeListNode rootNode = tvExplorer.AppendNode(new object[] { string.Format("{0} Configuration", m_ftp4EloDashboard.Branding.ProductName) }, null);
            int imageIndex = UiIconHelper.EnsureImageIndex(ilTreeView, "mainicon");
            rootNode.ImageIndex = imageIndex;
            rootNode.SelectImageIndex = imageIndex;

            // These assignments give the dashboard what it needs to drive the window: the tree
            // root to build under, the dock manager to open editor panels in, the server config to
            // edit, and this form as owner.
            m_ftp4EloDashboard.RootNode = rootNode;
            m_ftp4EloDashboard.DockManager = dockManager1;
            m_ftp4EloDashboard.DataSource = Program.ServerConfig;
            m_ftp4EloDashboard.MainForm = this;
            // The dashboard raises FlagsChanged when the available context actions change. The
            // handler then shows or hides the action buttons.
            m_ftp4EloDashboard.FlagsChanged += new EventHandler(m_ftp4EloDashboard_FlagsChanged);

            // The root is expanded one level and focused, so the first navigation entries are
            // visible at start.
            rootNode.Expand(false);
            tvExplorer.FocusedNode = rootNode;

            // A branding logo is shrunk to a quarter in each dimension, so 480x160 becomes 120x40
            // and fits btnSiteLink's 120-pixel edit width. Without a branding logo, a bundled
            // resource image is used unscaled.
            Bitmap logo = Branding.GetBranding().GetVendorLogo();
            if (logo == null)
                logo = FTP4ELOConfig.Properties.Resources.quanenia_blue;
            else
                logo = new Bitmap(logo, logo.Width / 4, logo.Height / 4);
            btnSiteLink.EditValue = logo;

            // The support tool button is hidden entirely when the dashboard does not report the
            // SupportTool feature.
            if (!Ftp4EloConfigDashboard.GetInstance().SupportsFeature(FeatureList.SupportTool))
            {
                btnSupport.Visibility = BarItemVisibility.Never;
            }

            // ReloadServerConfig sets AutoBackup again on each newly loaded instance. Any other
            // code that replaces Program.ServerConfig must repeat this setting and the
            // IsDirtyChanged subscription.
            Program.ServerConfig.AutoBackup = true;
            // The server config and the shared config store report to the same handler, which
            // combines their flags. Either one being dirty enables Save.
            Program.ServerConfig.IsDirtyChanged += new EventHandler(ServerConfig_IsDirtyChanged);
            Ftp4EloConfigDashboard.ConfigStore.IsDirtyChanged += new EventHandler(ServerConfig_IsDirtyChanged);

            // The developer links menu is built from an embedded resource, so its entries come
            // from the executable and not from a file on disk.
            LinkFile linkFile = LinkFile.FromResource("DeveloperLinks.xml");
            addUrlMenuItem(mnuDevLinks, linkFile.Categories);

            // The watcher is started last. It records the file's current write time as its
            // baseline, so an existing config file does not cause a prompt on its own.
            InitializeServerConfigWatcher();
        }

        /// <summary>
        /// This is the same dashboard instance that GetInstance returns elsewhere in this file.
        /// Every context action, flag query and panel restore goes through it.
        /// </summary>
        private Ftp4EloConfigDashboard m_ftp4EloDashboard = null;
        /// <summary>
        /// Stays null when the config has no file name or its directory does not exist. OnClosed
        /// stops and disposes it.
        /// </summary>
        private FileSystemWatcher m_serverConfigWatcher = null;
        /// <summary>
        /// UTC write time of the server config that this form already knows about. It is set at
        /// startup, after each save by this form, and after each answer to a reload prompt. Watcher
        /// events whose file time is at or before it are ignored.
        /// </summary>
        private DateTime m_lastServerConfigWriteTime = DateTime.MinValue;
        /// <summary>
        /// Prevents reload prompts from stacking. While a prompt is open, further queued prompt
        /// calls see this flag and return at once.
        /// </summary>
        private bool m_serverReloadPromptActive = false;
        /// <summary>
        /// A relative path, so it resolves against the process's current directory at the time it
        /// is loaded or saved.
        /// </summary>
        private string layoutFile = "layout.xml";
        private string workspaceName = "Default";
        private System.ComponentModel.IContainer components = null;

        private void PanelContainer1_ClosingPanel(object sender, DockPanelCancelEventArgs e)
        {
            e.Cancel = true;
        }

        protected override void OnShowMdiChildCaptionInParentTitle()
        {
            base.OnShowMdiChildCaptionInParentTitle();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        /// <summary>
        /// Mirrors the link tree into the ribbon recursively. Each category becomes a submenu that
        /// holds its child categories first and then its URLs as buttons. A category with neither
        /// still gets an empty submenu.
        /// </summary>
        private void addUrlMenuItem(BarSubItem parentItem, IList<LinkCategory> cats)
        {
            foreach (LinkCategory category in cats)
            {
                BarSubItem subItem = new BarSubItem();
                subItem.Caption = category.Name;
                subItem.Tag = category;
                parentItem.AddItem(subItem);

                if (category.Categories.Count > 0)
                {
                    addUrlMenuItem(subItem, category.Categories);
                }

                foreach (LinkURL url in category.Urls)
                {
                    BarButtonItem urlItem = new BarButtonItem();
                    urlItem.Caption = url.Name;
                    // The LinkURL is kept in Tag, because Bbi_ItemClick reads the target from
                    // there instead of from the caption.
                    urlItem.Tag = url;
                    urlItem.ItemClick += new ItemClickEventHandler(Bbi_ItemClick);
                    subItem.AddItem(urlItem);
                }
            }
        }

        /// <summary>
        /// Opens a clicked developer link through the shell. When a link has both a web address and
        /// a file, the web address is used; the file is opened only for links without one. Items
        /// without a LinkURL tag, and links with neither target, do nothing.
        /// </summary>
        private void Bbi_ItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem item = e.Item as BarButtonItem;
            if (item == null)
                return;

            LinkURL url = item.Tag as LinkURL;
            if (url == null)
                return;

            if (url.HasWeb || url.HasFile)
            {
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    if (url.HasWeb)
                        startInfo.FileName = url.Web;
                    else if (url.HasFile)
                        startInfo.FileName = url.File;
                    // The shell has to resolve web addresses and documents through their
                    // registered handler, which needs shell execution. Without it, a URL would be
                    // treated as an executable path and fail.
                    startInfo.UseShellExecute = true;
                    // The returned Process, which is null when the shell hands the target to an
                    // already running program, is disposed at once. The opened program runs on
                    // independently.
                    using (Process.Start(startInfo))
                    {
                    }
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show("Error while opening link: " + ex.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Re-reads which context actions the dashboard's current selection allows. Actions that
        /// are not allowed are hidden, not just greyed out. The import-job export is enabled only
        /// while the dashboard's inner control is an ImportDirListControl, and
        /// miExportImportJobs_ItemClick checks visibility again when clicked.
        /// </summary>
        private void m_ftp4EloDashboard_FlagsChanged(object sender, EventArgs e)
        {
            btnNew.Enabled = m_ftp4EloDashboard.SupportsAction(ContextAction.New);
            btnDelete.Enabled = m_ftp4EloDashboard.SupportsAction(ContextAction.Delete);
            btnEdit.Enabled = m_ftp4EloDashboard.SupportsAction(ContextAction.Edit);

            btnNew.Visibility = btnNew.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
            btnDelete.Visibility = btnDelete.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
            btnEdit.Visibility = btnEdit.Enabled ? BarItemVisibility.Always : BarItemVisibility.Never;

            miExportImportJobs.Enabled = m_ftp4EloDashboard.InnerCtxControl is ImportDirListControl;
        }

        private void ServerConfig_IsDirtyChanged(object sender, EventArgs e)
        {
            // The two stores are combined, so the title loses its asterisk and Save is disabled
            // only when neither the server config nor the config store has unsaved changes.
            bool isDirty = Program.ServerConfig.IsDirty || Ftp4EloConfigDashboard.ConfigStore.IsDirty;

            // The asterisk is added or removed at most once, so repeated events leave "X Config*"
            // as it is and never build up "**".
            if (isDirty && !Text.EndsWith("*"))
                Text = Text + "*";
            else if (!isDirty && Text.EndsWith("*"))
                Text = Text.Substring(0, Text.Length - 1);

            btnSave.Enabled = isDirty;
        }

        private void ribbon_ApplicationButtonDoubleClick(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSiteLink_ItemPress(object sender, ItemClickEventArgs e)
        {
            Process.Start(m_ftp4EloDashboard.Branding.VendorURL);
        }

        private void btnClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void btnSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only one of these two casts can succeed, so the form's active control decides which
            // kind of pending edit is committed.
            GridControl grid = ActiveControl as GridControl;
            Belveza.Ftp4Elo.Configuration.UI.Controls.ListControl listControl = ActiveControl as Belveza.Ftp4Elo.Configuration.UI.Controls.ListControl;

            if (grid != null)
            {
                // A value that is still in an open cell editor has not been written to the bound
                // object yet. Closing the editor first puts the last typed value into the file
                // being saved.
                if (grid.FocusedView.IsEditing)
                {
                    grid.FocusedView.CloseEditor();
                }
            }
            else if (listControl != null)
            {
                listControl.CloseEditor();
            }

            // Each store is saved only when it is dirty. The server config and the config store
            // are independent, so either can be saved alone.
            if (Program.ServerConfig.IsDirty)
            {
                Program.ServerConfig.Save();
                // The write time is recorded right after this form's own save, so the watcher
                // event caused by that save is not newer than the baseline and does not prompt.
                m_lastServerConfigWriteTime = File.GetLastWriteTimeUtc(Program.ServerConfig.FileName);
            }

            if (Ftp4EloConfigDashboard.ConfigStore.IsDirty)
                Ftp4EloConfigDashboard.ConfigStore.Save();
        }

        /// <summary>
        /// Watches only the server config file itself, using its file name as the filter. Created
        /// and Renamed are handled like Changed, so saves that replace the file count as well as
        /// saves that rewrite it. Nothing is set up when there is no file name or its directory is
        /// missing.
        /// </summary>
        private void InitializeServerConfigWatcher()
        {
            string configFile = Program.ServerConfig != null ? Program.ServerConfig.FileName : null;
            if (string.IsNullOrWhiteSpace(configFile))
                return;

            string configDir = Path.GetDirectoryName(configFile);
            if (string.IsNullOrWhiteSpace(configDir) || !Directory.Exists(configDir))
                return;

            // A missing file gives DateTime.MinValue as the baseline, so the first file that
            // appears later counts as newer.
            m_lastServerConfigWriteTime = File.Exists(configFile) ? File.GetLastWriteTimeUtc(configFile) : DateTime.MinValue;

            m_serverConfigWatcher = new FileSystemWatcher(configDir, Path.GetFileName(configFile));
            m_serverConfigWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
            m_serverConfigWatcher.Changed += new FileSystemEventHandler(ServerConfigWatcher_Changed);
            m_serverConfigWatcher.Created += new FileSystemEventHandler(ServerConfigWatcher_Changed);
            m_serverConfigWatcher.Renamed += new RenamedEventHandler(ServerConfigWatcher_Renamed);
            // Events start arriving only once raising is enabled, and only after every handler
            // above is attached.
            m_serverConfigWatcher.EnableRaisingEvents = true;
        }

        private void ServerConfigWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            HandleServerConfigWatcherEvent();
        }

        private void ServerConfigWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            HandleServerConfigWatcherEvent();
        }

        /// <summary>
        /// Runs on the watcher's thread-pool thread, not the UI thread, so it only filters and then
        /// queues the prompt with BeginInvoke. An event counts only when the file's UTC write time
        /// is newer than the baseline. With a baseline of 10:00:05, a file time of 10:00:05 is
        /// ignored and 10:00:07 queues a prompt.
        /// </summary>
        private void HandleServerConfigWatcherEvent()
        {
            // The dispose check comes first, because BeginInvoke on a disposed form would throw.
            // The prompt flag drops events that arrive while the user is still answering.
            if (IsDisposed || Disposing || m_serverReloadPromptActive)
                return;

            try
            {
                string configFile = Program.ServerConfig != null ? Program.ServerConfig.FileName : null;
                if (string.IsNullOrWhiteSpace(configFile) || !File.Exists(configFile))
                    return;

                DateTime lastWriteTime = File.GetLastWriteTimeUtc(configFile);
                if (lastWriteTime <= m_lastServerConfigWriteTime)
                    return;

                // The write time seen here is passed along, so the prompt can adopt exactly this
                // time as the new baseline when the user declines.
                BeginInvoke(new Action(() => PromptForExternalServerConfigChange(lastWriteTime)));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread and decides whether an external change needs the user. It is also
        /// the place where duplicate queued calls are dropped while a prompt is already open.
        /// </summary>
        private void PromptForExternalServerConfigChange(DateTime lastWriteTime)
        {
            if (m_serverReloadPromptActive || IsDisposed || Disposing)
                return;

            ConfigFileChangeInfo changeInfo = ConfigFileSyncHelper.ReadChangeInfo(Program.ServerConfig.FileName);
            string currentUser = Environment.UserName;

            // LastChangedBy is compared with the Windows user name without regard to case. A match
            // counts as this user's own change, which only moves the baseline forward without
            // asking.
            if (changeInfo != null && string.Equals(changeInfo.LastChangedBy, currentUser, StringComparison.OrdinalIgnoreCase))
            {
                m_lastServerConfigWriteTime = lastWriteTime;
                return;
            }

            // The flag is set before the modal box opens, because the box's message loop can run
            // further queued prompt calls, and those must see the flag and return.
            m_serverReloadPromptActive = true;
            try
            {
                DialogResult result = XtraMessageBox.Show(this, "Server.xml has been modified by another user. Do you want to reload config (Yes=Reload, No=Do not reload, Cancel=Quit program)?", "External configuration change", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Yes reloads and takes the reloaded file's own time as the baseline. No adopts
                // the time seen by the watcher, so the same change is not asked about again.
                // Cancel calls Close, which still goes through OnClosing's save prompt and can
                // itself be cancelled, leaving the baseline unchanged.
                if (result == DialogResult.Yes)
                {
                    ReloadServerConfig();
                    m_lastServerConfigWriteTime = File.Exists(Program.ServerConfig.FileName) ? File.GetLastWriteTimeUtc(Program.ServerConfig.FileName) : DateTime.MinValue;
                }
                else if (result == DialogResult.No)
                {
                    m_lastServerConfigWriteTime = lastWriteTime;
                }
                else if (result == DialogResult.Cancel)
                {
                    Close();
                }
            }
            finally
            {
                m_serverReloadPromptActive = false;
            }
        }

        /// <summary>
        /// Replaces Program.ServerConfig with a fresh load from the same path, so unsaved in-memory
        /// edits are discarded. The dirty handler moves from the old instance to the new one,
        /// AutoBackup is set again, and the dashboard gets the new object as its data source.
        /// </summary>
        private void ReloadServerConfig()
        {
            string configFile = Program.ServerConfig.FileName;
            ServerConfig oldConfig = Program.ServerConfig;
            if (oldConfig != null)
            {
                // Removing a newly created delegate works because delegates for the same method on
                // the same target compare equal. This stops the old object from changing the title
                // any further.
                oldConfig.IsDirtyChanged -= new EventHandler(ServerConfig_IsDirtyChanged);
            }

            Program.ServerConfig = ServerConfig.FromFile(configFile);
            Program.ServerConfig.AutoBackup = true;
            Program.ServerConfig.IsDirtyChanged += new EventHandler(ServerConfig_IsDirtyChanged);

            lblFileName.Caption = Program.ServerConfig.FileName;
            m_ftp4EloDashboard.DataSource = Program.ServerConfig;
            // The handler is called once by hand, so the title and Save reflect the new instance
            // at once instead of waiting for its first dirty change.
            ServerConfig_IsDirtyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// base.OnClosing runs first, so Closing subscribers see the event before the user is
        /// asked. Yes saves, No closes without saving, and Cancel keeps the window open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (Program.ServerConfig.IsDirty || Ftp4EloConfigDashboard.ConfigStore.IsDirty)
            {
                switch (XtraMessageBox.Show("Do you want to save changes?", "QUESTION", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        // Saving goes through the Save button's handler so that open editors are
                        // committed first. The event args are created only because the handler's
                        // signature needs them; the handler never reads them.
                        btnSave_ItemClick(btnSave, new ItemClickEventArgs(btnSave, null, MouseButtons.None));
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (m_serverConfigWatcher != null)
            {
                // Events are switched off before Dispose, so no further watcher callback queues a
                // prompt onto a form that is closing.
                m_serverConfigWatcher.EnableRaisingEvents = false;
                m_serverConfigWatcher.Dispose();
                m_serverConfigWatcher = null;
            }
            base.OnClosed(e);
        }

        private void tmrInitSockets_Tick(object sender, EventArgs e)
        {
            tmrInitSockets.Enabled = false;
        }

        private void btnAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            // FormAbout is given null and shown modally, and the using block disposes it after it
            // closes.
            using (FormAbout aboutForm = new FormAbout(null))
            {
                aboutForm.ShowDialog();
            }
        }

        private void btnInternet_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Unlike btnSiteLink_ItemPress, this checks for a missing vendor URL and shows a
            // message instead of starting the shell with an empty target.
            string vendorUrl = m_ftp4EloDashboard.Branding.VendorURL;
            if (!string.IsNullOrEmpty(vendorUrl))
                Process.Start(vendorUrl);
            else
                XtraMessageBox.Show("No vendor URL has been provided in branding.");
        }

        private void btnDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The three action buttons only forward to the dashboard, which decides what Delete,
            // Edit or New means for the current selection.
            m_ftp4EloDashboard.Execute(ContextAction.Delete);
        }

        private void btnEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_ftp4EloDashboard.Execute(ContextAction.Edit);
        }

        private void btnNew_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_ftp4EloDashboard.Execute(ContextAction.New);
        }

        private void FormMain_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void tvExplorer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.E)
            {
                throw new Exception("Test Exception");
            }
        }

        private void miExportConfigAsZip_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.DefaultExt = "*.zip";
                // The yyyyMMddHHmmss timestamp in the suggested name keeps repeated exports from
                // overwriting each other unless they happen within the same second.
                dialog.FileName = "ExportConfig_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip";
                dialog.Filter = "ZIP file (*.zip)|*.zip";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    exportConfigDirAsZip(dialog.FileName, false);
                }
            }
        }

        /// <summary>
        /// Zips the whole directory that holds the server config file, so every file next to it is
        /// included.
        /// </summary>
        private void exportConfigDirAsZip(string fileName, bool silent)
        {
            string configDir = Path.GetDirectoryName(Program.ServerConfig.FileName);
            exportDirAsZip(configDir, fileName, silent);
        }

        /// <summary>
        /// silent suppresses only the success message. Errors are always shown, including in the
        /// support tool flow that passes true.
        /// </summary>
        private void exportDirAsZip(string configDir, string fileName, bool silent)
        {
            try
            {
                ZipConfigStore.Build(configDir, fileName, null);
                if (!silent)
                {
                    XtraMessageBox.Show("ZIP file has been created!", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show("Error while exporting to ZIP:\r\n\r\n" + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Collects the five newest log files, lets the user choose between the config and the
        /// logs, zips each choice into a timestamped folder under the temp path, and starts the
        /// external support tool with one /file argument per zip created.
        /// </summary>
        private void btnSupport_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The tool's path is checked before anything is collected, so a missing tool costs no
            // work and shows the path that was searched.
            if (!File.Exists(Ftp4EloConfigDashboard.SupportToolPath))
            {
                XtraMessageBox.Show("Support tool not found. Search path:\r\n" + Ftp4EloConfigDashboard.SupportToolPath, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            string loggerConfigFile = Ftp4EloGlobals.LoggerConfigFile;
            string logFilePath = null;
            List<string> logFiles = new List<string>();
            int maxLogFiles = 5;

            if (File.Exists(loggerConfigFile))
            {
                logFilePath = Log4jUtils.GetLogFilePath(loggerConfigFile);
                if (logFilePath != null)
                {
                    // A log path without a colon has no drive letter and is treated as relative to
                    // the directory three levels above the server config file. For example, config
                    // C:\App\conf\srv\Server.xml and logs\app.log give C:\App\logs\app.log.
                    if (!logFilePath.Contains(":"))
                    {
                        logFilePath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(Program.ServerConfig.FileName))), logFilePath);
                    }
                    logFilePath = Path.GetFullPath(logFilePath);

                    string logDir = Path.GetDirectoryName(logFilePath);
                    // The pattern is the log's base name plus "*.*". For example, app.log becomes
                    // app*.*, which also matches rotated files such as app.log.1 or app-2.log.
                    string logPattern = Path.GetFileNameWithoutExtension(logFilePath) + "*.*";
                    if (Directory.Exists(logDir))
                    {
                        FileInfo[] files = new DirectoryInfo(logDir).GetFiles(logPattern);
                        // Comparing y with x sorts newest first. The loop then stops after
                        // maxLogFiles entries, so only the five most recently written files are
                        // kept.
                        Array.Sort(files, (x, y) => y.LastWriteTime.CompareTo(x.LastWriteTime));
                        foreach (FileInfo logFile in files)
                        {
                            logFiles.Add(logFile.FullName);
                            if (logFiles.Count >= maxLogFiles)
                                break;
                        }
                    }
                }
            }

            using (CheckButtonDialog dialog = new CheckButtonDialog())
            {
                List<string> arguments = new List<string>();
                List<string> options = new List<string>();
                options.Add("Send current config");
                // The positions in this list are the option values the dialog returns. Index 0 is
                // the config and index 1 the logs, matching the switch cases below.
                options.Add(string.Format("Send recent log files ({0} files)", logFiles.Count));

                dialog.Text = "Support tool options";
                dialog.PromptText = "Export options";
                dialog.SetOptions(options.ToArray());

                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                string tempDir = Path.Combine(Path.GetTempPath(), "Ftp4EloSupport_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }

                foreach (object selected in dialog.SelectedValues)
                {
                    // Each selected value is an option index, boxed as an object, so it is cast
                    // back to int.
                    int option = (int)selected;
                    string exportFile = null;
                    switch (option)
                    {
                        case 0:
                            exportFile = Path.Combine(tempDir, "Config.zip");
                            exportConfigDirAsZip(exportFile, true);
                            break;
                        case 1:
                            // When no log files were found, the logs option creates no zip and
                            // adds no /file argument.
                            if (logFiles.Count > 0)
                            {
                                exportFile = Path.Combine(tempDir, "LogFiles.zip");
                                ZipUtils zipUtils = new ZipUtils();
                                // ReadWrite sharing lets files that the logger still holds open be
                                // read into the zip.
                                zipUtils.FileShareMode = FileShare.ReadWrite;
                                zipUtils.ProcessFiles(logFiles.ToArray(), exportFile, null);
                            }
                            break;
                    }

                    if (!string.IsNullOrEmpty(exportFile))
                    {
                        arguments.Add("/file \"" + exportFile + "\"");
                    }
                }

                using (Process process = new Process())
                {
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = Ftp4EloConfigDashboard.SupportToolPath;
                    process.StartInfo.Arguments = "/productname ftp4elo ";
                    if (!string.IsNullOrEmpty(ConfigDashboard.LicenseeName))
                    {
                        // Double quotes inside the licensee name are escaped as \" so the quoted
                        // argument stays whole. For example, A "B" Ltd is passed as /customername
                        // "A \"B\" Ltd".
                        process.StartInfo.Arguments += string.Format("/customername \"{0}\" ", ConfigDashboard.LicenseeName.Replace("\"", "\\\""));
                    }
                    process.StartInfo.Arguments += string.Join(" ", arguments.ToArray());
                    // The tool is started and the Process object is disposed at once. The tool
                    // keeps running, and the temp folder is left in place for it.
                    process.Start();
                }
            }
        }

        /// <summary>
        /// Asks the update server for a package listing per channel and keeps packages newer than
        /// the running version. The user picks one, with the newest date listed first. The package
        /// is downloaded, and the bundled installer is either started or the download path is
        /// reported.
        /// </summary>
        private void btnUpdate_ItemClick(object sender, ItemClickEventArgs e)
        {
            string updateUrl = "http://www.updates.example/downloads/";
            ZipUtils zipUtils = new ZipUtils();

            try
            {
                Version currentVersion = null;
                try
                {
                    // When the package version cannot be read, the version of this assembly is
                    // used for the comparison instead.
                    currentVersion = VersionHelper.GetPackageVersion(false);
                }
                catch (Exception)
                {
                    currentVersion = GetType().Assembly.GetName().Version;
                }

                string homePath = Ftp4EloConfigDashboard.HomePath;
                Regex packagePattern = new Regex("(?<Version>[0-9]+\\.[0-9]+\\.[0-9]+\\.[0-9]+)_(?<DateTime>[0-9]{8})", RegexOptions.None);

                DataTable versions = new DataTable();
                versions.Columns.Add("Version", typeof(Version));
                versions.Columns.Add("DateTime", typeof(DateTime));
                versions.Columns.Add("FileName", typeof(string));
                versions.Columns.Add("Caption", typeof(string));
                versions.Columns.Add("URL", typeof(string));

                using (WebClient client = new WebClient())
                {
                    List<string> channels = new List<string>();
                    if (!string.IsNullOrEmpty(Program.UpdateChannel))
                    {
                        // UpdateChannel is a comma-separated list, and each entry is queried as
                        // its own subdirectory. An empty setting queries once without a
                        // subdirectory and leaves the channel blank in captions and URLs.
                        channels.AddRange(Program.UpdateChannel.Split(new char[] { ',' }));
                    }
                    else
                    {
                        channels.Add(string.Empty);
                    }

                    foreach (string channel in channels)
                    {
                        string listUrl = updateUrl + "dirlist.php?product=ddi4elo";
                        if (!string.IsNullOrEmpty(channel))
                        {
                            listUrl = listUrl + "&subdir=" + channel;
                        }

                        string listing = client.DownloadString(listUrl);
                        // Splitting on '\n' leaves a '\r' on CRLF lines, and the Trim below
                        // removes it before the pattern is matched.
                        string[] lines = listing.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int index = 0; index < lines.Length; index++)
                        {
                            lines[index] = lines[index].Trim();
                            if (string.IsNullOrEmpty(lines[index]))
                                continue;

                            Match match = packagePattern.Match(lines[index]);
                            if (!match.Success)
                                continue;

                            Version packageVersion = new Version(match.Groups["Version"].Value);
                            // Eight digits that are not a valid date make ParseExact throw, which
                            // ends the whole check in the outer catch.
                            DateTime packageDate = DateTime.ParseExact(match.Groups["DateTime"].Value, "yyyyMMdd", null);
                            string caption = packageVersion.ToString() + " [" + packageDate.ToShortDateString() + ", " + channel + "]";
                            string packageUrl = updateUrl + "ddi4elo/" + channel + "/" + lines[index];

                            if (packageVersion.CompareTo(currentVersion) > 0)
                            {
                                versions.Rows.Add(new object[] { packageVersion, packageDate, lines[index], caption, packageUrl });
                            }
                        }
                    }
                }

                if (versions.Rows.Count > 0)
                {
                    using (RadioButtonDialog dialog = new RadioButtonDialog())
                    {
                        // The sorted rows array is both the dialog's data source and the lookup
                        // for SelectedOptionIndex, so both must stay the same array.
                        DataRow[] rows = versions.Select(null, "DateTime DESC");
                        dialog.Text = "Download new version";
                        dialog.PromptText = dialog.Text;
                        dialog.ValueMember = "FileName";
                        dialog.DisplayMember = "Caption";
                        dialog.DataSource = rows;

                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            DataRow selectedRow = rows[dialog.SelectedOptionIndex];
                            string downloadUrl = (string)selectedRow["URL"];

                            using (StatusDialog statusDialog = StatusDialog.CreateFileDownloadDialog(new string[] { downloadUrl }))
                            {
                                statusDialog.ShowDialog();

                                string installerArgs = string.Empty;
                                installerArgs += "--postopenexe \"" + Assembly.GetEntryAssembly().Location + "\" ";
                                installerArgs += "--servicename \"" + Ftp4EloConfigDashboard.ServiceName + "\" ";
                                // The trailing backslash is removed so that the closing quote is
                                // not escaped. "C:\App\" would otherwise be read as an escaped
                                // quote on the command line.
                                installerArgs += "--targetdir \"" + homePath.TrimEnd(new char[] { '\\' }) + "\" ";
                                installerArgs += "--wait";

                                // The status dialog was created with a single URL, so its first
                                // action is that download.
                                FileDownloadAction downloadAction = (FileDownloadAction)statusDialog.Actions[0];
                                if (downloadAction.Success)
                                {
                                    // The installer is started only for a package that
                                    // IsAutoUpdatable accepts and only when the user answers Yes.
                                    // Otherwise the file is left where it was downloaded and its
                                    // path is shown.
                                    if (zipUtils.IsAutoUpdatable(downloadAction.DestinationFile.FullName)
                                        && XtraMessageBox.Show("Do you want to install update now? (No=manual installation)", "QUESTION", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        string extractDir = zipUtils.UnzipFile(downloadAction.DestinationFile.FullName);
                                        string installerExe = Path.Combine(extractDir, "UpdateInstaller.exe");
                                        // UpdateInstaller.exe is expected at the top of the
                                        // extracted folder and runs with that folder as its
                                        // working directory. This form stays open, and the
                                        // installer gets this executable's path to reopen it
                                        // afterwards.
                                        ProcessStartInfo startInfo = new ProcessStartInfo(installerExe, installerArgs);
                                        startInfo.WorkingDirectory = extractDir;
                                        Process.Start(startInfo);
                                    }
                                    else
                                    {
                                        XtraMessageBox.Show("File downloaded to: " + downloadAction.DestinationFile.ToString(), "SUCCESS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    }
                                }
                                else
                                {
                                    XtraMessageBox.Show("Error downloading: " + downloadAction.LastException.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The message shows whichever version was compared, so it may be the assembly
                    // version from the fallback above.
                    XtraMessageBox.Show("Your version is up to date!\r\nCurrent version --> " + currentVersion.ToString(), "SUCCESS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show("Error while checking update server.\nMake sure Internet is available.\nError: " + ex.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Moving or resizing stores the window position each time, and OnVisibleChanged
            // restores it whenever the form becomes visible.
            DialogTools.SaveFormPosition(this);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Ctrl+V saves attachment-like files held on the clipboard as shell virtual files into
            // the program's folders. Their names come from FileGroupDescriptorW and their data
            // from the FileContents streams, at matching indexes.
            if (e.Control && e.KeyCode == Keys.V)
            {
                IDataObject clipboardData = Clipboard.GetDataObject();
                DataObjectEx dataObject = new DataObjectEx(clipboardData);
                if (clipboardData == null)
                    return;

                try
                {
                    OutlookDataObject outlookData = dataObject;
                    string[] fileNames = outlookData.GetData("FileGroupDescriptorW") as string[];
                    if (fileNames != null)
                    {
                        MemoryStream[] contents = (MemoryStream[])outlookData.GetData("FileContents");
                        StringBuilder report = new StringBuilder();

                        for (int index = 0; index < contents.Length; index++)
                        {
                            try
                            {
                                MemoryStream content = contents[index];
                                // The extension is lowercased and also compared without regard to
                                // case, so ".JAR" and ".jar" both go to LibPath.
                                string extension = Path.GetExtension(fileNames[index]).ToLower();
                                string targetDir = "";

                                // .jar files go to LibPath and .bat, .ps1, .cmd and .exe files to
                                // BinPath. Any other type gets no target, is skipped and gets no
                                // report line.
                                if (string.Compare(extension, ".jar", true) == 0)
                                {
                                    targetDir = Ftp4EloGlobals.LibPath;
                                }
                                else if (string.Compare(extension, ".bat", true) == 0
                                    || string.Compare(extension, ".ps1", true) == 0
                                    || string.Compare(extension, ".cmd", true) == 0
                                    || string.Compare(extension, ".exe", true) == 0)
                                {
                                    targetDir = Ftp4EloGlobals.BinPath;
                                }

                                if (!string.IsNullOrEmpty(targetDir))
                                {
                                    string targetFile = Path.Combine(targetDir, Path.GetFileName(fileNames[index]));
                                    string status = "CREATED";
                                    // The status is decided before the stream is opened, because
                                    // FileMode.Create makes the file exist. Checking afterwards
                                    // would always report UPDATED.
                                    if (File.Exists(targetFile))
                                    {
                                        status = "UPDATED";
                                    }

                                    // FileMode.Create truncates an existing file, so a shorter new
                                    // file leaves no old bytes behind.
                                    using (FileStream stream = new FileStream(targetFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                                    {
                                        content.WriteTo(stream);
                                    }
                                    report.AppendLine(fileNames[index] + " --> " + status);
                                }

                                content.Dispose();
                            }
                            catch (Exception ex)
                            {
                                // A failing file is reported with its error and the loop
                                // continues, so one bad attachment does not stop the others.
                                report.AppendLine(fileNames[index] + " --> ERROR (" + ex.Message + ")");
                            }
                        }

                        XtraMessageBox.Show(report.ToString());
                    }
                    else
                    {
                        XtraMessageBox.Show("no file names");
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Restores the saved workspace and then rebuilds each restored dock panel from the key
        /// that OnFormClosed wrote into its Text. Panels whose control cannot be created keep the
        /// key as their title and stay empty.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Init runs before the workspace is applied, because the panel loop below asks the
            // dashboard for controls.
            Ftp4EloConfigDashboard.Init();

            // This handler takes effect when OnFormClosed captures the workspace, where it keeps
            // ServiceControllerControl properties out of the saved layout.
            workspaceManager1.PropertySerializing += new DevExpress.Utils.PropertyCancelEventHandler(WorkspaceManager1_PropertySerializing);
            if (workspaceManager1.LoadWorkspace(workspaceName, layoutFile, true))
                workspaceManager1.ApplyWorkspace(workspaceName);

            List<string> restoredClasses = new List<string>();
            foreach (DockPanel panel in dockManager1.Panels)
            {
                // A panel whose title starts with the namespace prefix holds a full class name.
                // The first panel per class name gets a control, and later panels with the same
                // name match neither branch and stay empty.
                if (panel.Text.StartsWith("Belveza.") && !restoredClasses.Contains(panel.Text))
                {
                    string className = panel.Text;
                    // A restored panel's first child is expected to be its ControlContainer.
                    // Panels laid out any other way are left untouched.
                    ControlContainer container = panel.Controls[0] as ControlContainer;
                    if (container != null)
                    {
                        Control control = Ftp4EloConfigDashboard.GetInstance().GetControlFromClassName(panel.Text);
                        if (control != null)
                        {
                            container.Controls.Add(control);
                            control.Dock = DockStyle.Fill;
                            // The key is replaced by the control's own title. Tag keeps the
                            // control, so OnFormClosed and CloseAllDockTabs can recognise the
                            // panel as an editor.
                            panel.Text = control.Text;
                            panel.Tag = control;
                        }
                    }
                    restoredClasses.Add(className);
                }
                else if (panel.Text.StartsWith("{") && panel.Text.EndsWith("}"))
                {
                    JsonConfigStore.GetSingleton();
                    Ftp4EloConfigDashboard.JsonConfigReference reference = Ftp4EloConfigDashboard.JsonConfigReference.FromJson(panel.Text);
                    Control control = Ftp4EloConfigDashboard.GetInstance().GetJsonControl(reference, null);
                    ControlContainer container = panel.Controls[0] as ControlContainer;
                    if (container != null && control != null)
                    {
                        container.Controls.Add(control);
                        control.Dock = DockStyle.Fill;
                        panel.Text = control.Text;
                        panel.Tag = control;
                    }
                }
            }
        }

        private void WorkspaceManager1_PropertySerializing(object sender, DevExpress.Utils.PropertyCancelEventArgs ea)
        {
            // The type is compared exactly, so subclasses of ServiceControllerControl are still
            // serialized.
            if (ea.Owner != null && ea.Owner.GetType().Equals(typeof(ServiceControllerControl)))
            {
                ea.Cancel = true;
            }
        }

        /// <summary>
        /// base runs first. Then every panel that hosts a control gets a key OnLoad can resolve,
        /// written into both Text and Tag: the control's full type name, or the compact JSON of the
        /// JsonConfigReference held in the control's Tag. The workspace manager saves these titles
        /// together with the layout.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            foreach (DockPanel panel in dockManager1.Panels)
            {
                if (panel.Tag is Control)
                {
                    Control control = (Control)panel.Tag;
                    string panelKey = control.GetType().FullName;
                    Ftp4EloConfigDashboard.JsonConfigReference reference = control.Tag as Ftp4EloConfigDashboard.JsonConfigReference;
                    if (reference != null)
                    {
                        panelKey = reference.ToJson(Formatting.None);
                    }
                    panel.Text = panelKey;
                    // Tag is set to the key string, so the panel no longer holds a reference to a
                    // control that is about to be disposed.
                    panel.Tag = panelKey;
                }
            }

            workspaceManager1.CaptureWorkspace(workspaceName, true);
            workspaceManager1.SaveWorkspace(workspaceName, layoutFile, true);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            DialogTools.SaveFormPosition(this);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                DialogTools.RestoreFormPosition(this);
            }
        }

        private void miDocumentation_ItemClick(object sender, ItemClickEventArgs e)
        {
            ServerDocumentationReport report = new ServerDocumentationReport();
            List<ServerConfig> configs = new List<ServerConfig>();
            // The PDF is written to the user's Documents folder with a minute-resolution name. A
            // second export within the same minute overwrites the first.
            string pdfFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.None), "DDIDoc_" + DateTime.Now.ToString("dd-MM-yyyy HHmm") + ".pdf");
            // The report gets a one-item list holding the current server config.
            configs.Add(Program.ServerConfig);
            report.DataSource = configs;
            report.ExportToPdf(pdfFile, null);
            Process.Start(pdfFile);
        }

        private void miExportEnvAsText_ItemClick(object sender, ItemClickEventArgs e)
        {
            SysEnvironment environment = SysEnvironment.GetInstance();
            ExpressionDictionary parameters = environment.CompileParameters();
            // Keys are sorted so the file lists parameters in a stable order.
            IEnumerable<string> keys = parameters.OrderBy(p => p.Key).Select(p => p.Key);
            string textFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.None), "DDIEnv.txt");

            List<string> lines = new List<string>();
            foreach (string key in keys)
            {
                // Each line is key, tab, value. A null value leaves an empty field after the tab.
                lines.Add(key + "\t" + parameters[key]?.ToString());
            }

            // The file name is fixed, so each export overwrites the previous one. The shell then
            // opens it with the program registered for .txt.
            File.WriteAllLines(textFile, lines.ToArray());
            Process.Start(textFile);
        }

        private void miExportImportJobs_ItemClick(object sender, ItemClickEventArgs e)
        {
            ImportDirListControl importDirControl = m_ftp4EloDashboard.ControlImportDirs;
            // Exports only when the import job list is visible. The selected jobs of that list are
            // what get exported.
            if (importDirControl != null && importDirControl.Visible)
            {
                DateTime now = DateTime.Now;
                // Each export gets its own timestamped folder under ExportPath, so earlier exports
                // are kept.
                string exportDir = Path.Combine(Ftp4EloGlobals.ExportPath, "ImportJobs_Export_" + now.ToString("yyyyMMddHHmmss"));
                if (!Directory.Exists(exportDir))
                    Directory.CreateDirectory(exportDir);

                List<ImportDir> importDirs = importDirControl.GetSelectedObjects().Cast<ImportDir>().ToList();
                foreach (ImportDir importDir in importDirs)
                {
                    string alias = importDir.Alias;
                    string safeAlias = "";
                    char[] invalidChars = Path.GetInvalidFileNameChars();
                    // Characters not allowed in file names become underscores. For example, alias
                    // In/Out becomes folder In_Out.
                    for (int index = 0; index < alias.Length; index++)
                    {
                        if (invalidChars.Contains(alias[index]))
                            safeAlias += "_";
                        else
                            safeAlias += alias[index].ToString();
                    }

                    string jobPath = Path.Combine(exportDir, safeAlias);
                    if (!Directory.Exists(jobPath))
                        Directory.CreateDirectory(jobPath);

                    // Jobs that share an alias share a folder but are saved as separate files,
                    // each named by its Id.
                    jobPath = Path.Combine(jobPath, importDir.Id + ".xml");
                    importDir.Save(jobPath);
                }

                // The export folder is opened through the shell once every selected job is saved.
                Process.Start(exportDir);
            }
            else
            {
                XtraMessageBox.Show("Import job control not focused", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void btnAdjustEclipseLibraries_ItemClick(object sender, ItemClickEventArgs e)
        {
            string sourcePath = Ftp4EloGlobals.SourcePath;
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The folder picker starts at SourcePath only when that folder exists.
                if (Directory.Exists(sourcePath))
                    dialog.SelectedPath = sourcePath;

                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                // The chosen folder is rejected before anything changes when IsEclipseWorkspace
                // does not accept it.
                if (!EclipseLibraryAdjuster.IsEclipseWorkspace(dialog.SelectedPath))
                {
                    XtraMessageBox.Show("Selected folder is no eclipse workspace", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                string libPath = Ftp4EloConfigDashboard.LibPath;
                try
                {
                    EclipseLibraryAdjuster adjuster = new EclipseLibraryAdjuster();
                    adjuster.AdjustLibraries(dialog.SelectedPath, libPath, true);

                    // Libraries flagged as removed are listed for information only.
                    string[] removedLibs = adjuster.AllLibraries.Where(l => l.Value.Removed).Select(l => l.Value.LibName).ToArray();
                    // A library counts as incomplete only when it is missing files and is still
                    // referenced. That case switches the message to the PROBLEM caption and icon.
                    string[] incompleteLibs = adjuster.AllLibraries.Where(l => l.Value.HasMissingFiles && l.Value.HasReferences).Select(l => l.Value.LibName).ToArray();

                    string caption = "INFO";
                    MessageBoxIcon icon = MessageBoxIcon.Asterisk;
                    StringBuilder message = new StringBuilder();
                    message.AppendLine("Eclipse Library relocation complete.");
                    message.AppendLine();

                    if (removedLibs.Length != 0)
                        message.AppendLine("Libraries removed: [" + string.Join(", ", removedLibs) + "]");

                    if (incompleteLibs.Length != 0)
                    {
                        message.AppendLine("Incomplete libs: [" + string.Join(", ", incompleteLibs) + "]");
                        caption = "PROBLEM";
                        icon = MessageBoxIcon.Exclamation;
                    }

                    XtraMessageBox.Show(message.ToString(), caption, MessageBoxButtons.OK, icon);
                }
                catch (Exception ex)
                {
                    XtraMessageBox.Show("Error adjusting libraries: " + ex.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void btnOpenEclipse_ItemClick(object sender, ItemClickEventArgs e)
        {
            string eclipsePath = EclipseLibraryAdjuster.GetEclipseIDEPath();
            if (!string.IsNullOrEmpty(eclipsePath))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = eclipsePath;
                // The path from GetEclipseIDEPath is started directly as an executable, without
                // shell execution.
                startInfo.UseShellExecute = false;
                Process.Start(startInfo);
            }
            else
            {
                XtraMessageBox.Show("Eclipse IDE not found (install on any hard drive under <Drive>:\\eclipse", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void miImportImportJob_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = Ftp4EloGlobals.ExportPath;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                List<ImportDir> importDirs = new List<ImportDir>();
                // Searches the chosen folder and all its subfolders, which matches the per-alias
                // layout written by miExportImportJobs_ItemClick.
                string[] files = Directory.GetFiles(dialog.SelectedPath, "*.xml", SearchOption.AllDirectories);
                foreach (string jobFile in files)
                {
                    try
                    {
                        importDirs.Add(XMLSerializableBase<ImportDir>.FromFile(jobFile));
                    }
                    catch (Exception)
                    {
                    }
                }

                if (importDirs.Count > 0)
                {
                    ObjectDataTable table = new ObjectDataTable(importDirs);
                    // Every job starts checked. Jobs whose alias already exists get a caption
                    // marked "(will be overwritten)".
                    table.CheckAll();

                    ServerConfig serverConfig = ServerConfig.GetInstance();
                    foreach (ImportDir importDir in importDirs)
                    {
                        ImportDir existing = serverConfig.ImportDirectories.GetByAliasName(importDir.Alias);
                        if (existing != null)
                        {
                            table.PutCaptionCheck(importDir, importDir.ToString() + " (will be overwritten)", false);
                        }
                    }

                    using (CheckButtonDialog checkDialog = OptionDialog.CreateCheckButtonDialog("Import job definitions", "Import job definitions", table))
                    {
                        if (checkDialog.ShowDialog() == DialogResult.OK)
                        {
                            IEnumerable<ImportDir> checkedDirs = table.GetCheckedObjects().Cast<ImportDir>();
                            foreach (ImportDir importDir in checkedDirs)
                            {
                                // A job whose alias already exists is removed and the imported one
                                // is added in its place. When two imported jobs share an alias,
                                // the later one replaces the earlier one.
                                ImportDir existing = serverConfig.ImportDirectories.GetByAliasName(importDir.Alias);
                                if (existing != null)
                                    serverConfig.ImportDirectories.Remove(existing);
                                serverConfig.ImportDirectories.Add(importDir);
                                // The config is marked dirty, so the import is only persisted when
                                // the user saves.
                                serverConfig.SetDirty();
                            }
                        }
                    }
                }
                else
                {
                    XtraMessageBox.Show("No import job definitions found on path selected", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void dockManager1_RegisterDockPanel(object sender, DockPanelEventArgs e)
        {
            if (e.Panel != null && e.Panel.Text.StartsWith("Belveza."))
            {
                XtraMessageBox.Show(e.Panel.Text);
            }
        }

        /// <summary>
        /// Adds "Close all" only to the dock manager's own context menu, and only once. If the menu
        /// already holds an item with that caption in any letter case, nothing is added, so
        /// repeated openings of a reused menu do not stack duplicates.
        /// </summary>
        private void dockManager1_PopupMenuShowing(object sender, DevExpress.XtraBars.Docking.PopupMenuShowingEventArgs e)
        {
            if (e?.Menu == null || e.Control == null || !ReferenceEquals(e.Control, dockManager1))
                return;

            if (e.Menu.Items.OfType<DXMenuItem>().Any(item => string.Equals(item.Caption, "Close all", StringComparison.OrdinalIgnoreCase)))
                return;

            DXMenuItem closeAllItem = new DXMenuItem("Close all", new EventHandler((s, ea) => CloseAllDockTabs()), UiIconHelper.LoadBitmap("garbage-with-recycle-sign-overflowing-with-trash-svgrepo-com.ico"));
            closeAllItem.BeginGroup = true;
            e.Menu.Items.Add(closeAllItem);
        }

        private void CloseAllDockTabs()
        {
            // The panels are copied into a list first, because closing a panel changes
            // dockManager1.Panels while it would otherwise be enumerated. Only panels hosting a
            // control are closed, and never the navigation panel.
            List<DockPanel> panels = dockManager1.Panels.OfType<DockPanel>()
                .Where(panel => panel != null && panel != dockPanel1 && panel.Tag is Control)
                .ToList();

            foreach (DockPanel panel in panels)
            {
                panel.Close();
            }
        }

        private void btnEncodePassword_ItemClick(object sender, ItemClickEventArgs e)
        {
            string password = string.Empty;
            // Cancelling the prompt changes nothing. An accepted value is encrypted, copied to the
            // clipboard and shown in the message.
            if (DialogTools.PromptInput("Enter the clear text password", "Enter password", false, ref password, false, null, null, null, null))
            {
                string encrypted = Belveza.Security.Utils.EncryptPassword(password);
                Clipboard.SetText(encrypted);
                XtraMessageBox.Show("Encrypted password has been copied to clipboard.\r\n" + encrypted, "INFO", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnQueryDesigner_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each configured data source is turned into a query data source for the designer
            // dialog below.
            DataQueryManager queryManager = new DataQueryManager(null);
            CYMEVEL.Data.Common.DataSourceList dataSources = new CYMEVEL.Data.Common.DataSourceList();

            foreach (Belveza.Ftp4Elo.Configuration.DataSource configDataSource in ServerConfig.GetInstance().DataSources)
            {
                // The JDBC URL is parsed first. Database, user and password from the config then
                // override the values taken from the URL, but only when they are not empty.
                CYMEVEL.Data.Common.JdbcConnectionString connectionString = new CYMEVEL.Data.Common.JdbcConnectionString(configDataSource.JdbcUrl);
                CYMEVEL.Data.Common.DataSource dataSource = connectionString.ToDataSource();
                if (!string.IsNullOrEmpty(configDataSource.Database))
                    dataSource.DatabaseName = configDataSource.Database;
                if (!string.IsNullOrEmpty(configDataSource.UserName))
                    dataSource.UserName = configDataSource.UserName;
                if (!string.IsNullOrEmpty(configDataSource.Password))
                    dataSource.Password = configDataSource.Password;
                dataSources.Add(dataSource);
            }

            using (Belveza.Ftp4Elo.Configuration.UI.Forms.FormExpressionEditor editor = new Belveza.Ftp4Elo.Configuration.UI.Forms.FormExpressionEditor(Belveza.Parsers.Expressions.UI.FormExpressionEditor.ExpressionEditorViewMode.Query, true))
            {
                editor.DataSourceList = dataSources;
                editor.ExpressionDir = queryManager.QueriesPath;
                editor.PropertyBagsDir = Ftp4EloGlobals.PropertyBagsPath;
                editor.ShowDialog();
            }
        }

        private void btnDownloadJDK_ItemClick(object sender, ItemClickEventArgs e)
        {
            LinkFile linkFile = LinkFile.FromResource("DeveloperLinks.xml");
            // Only the category with id "jvm" is offered. If it is missing, an alert is shown and
            // nothing is downloaded.
            LinkCategory jvmCategory = linkFile.GetCategoryById("jvm", null);
            if (jvmCategory == null)
            {
                DialogTools.ShowAlertBox("JVM category not found in link file", null, false);
                return;
            }

            using (RadioButtonDialog dialog = new RadioButtonDialog())
            {
                // Only links with a file are listed, and the row's File column is the download URL
                // read back after selection.
                DataTable packages = Belveza.Ftp4Elo.Configuration.Extensions.ConvertToDataTable(jvmCategory.Urls.Where(u => u.HasFile).ToList());
                dialog.Text = "Download JDK package";
                dialog.PromptText = dialog.Text;
                dialog.ValueMember = "File";
                dialog.DisplayMember = "Name";
                dialog.DataSource = packages;
                // The dialog is sized to 80% of this window. For example, a 941x708 window gives
                // 752x566.
                dialog.Width = (int)(Width * 0.8);
                dialog.Height = (int)(Height * 0.8);

                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                DataRow selectedRow = dialog.SelectedOptionRow as DataRow;
                if (selectedRow == null)
                    return;

                string downloadUrl = selectedRow["File"] as string;
                // The file name is the text after the last '/'. A URL with no '/' makes
                // LastIndexOf return -1, so the whole string is used.
                string fileName = downloadUrl.Substring(downloadUrl.LastIndexOf("/") + 1);

                using (XWebClient client = new XWebClient())
                {
                    string zipFile = Path.Combine(Ftp4EloGlobals.RepositoryPath, fileName);
                    // The repository folder is created if needed. The download then runs
                    // synchronously, so the window does not respond until it finishes.
                    Directory.CreateDirectory(Ftp4EloGlobals.RepositoryPath);
                    client.DownloadFile(downloadUrl, zipFile);

                    ZipUtils zipUtils = new ZipUtils();
                    List<string> rootDirs = zipUtils.GetZipRootDirs(zipFile);
                    // An archive with exactly one root folder is extracted into JavaPath, and that
                    // folder is reported. Any other layout leaves the zip in the repository for
                    // manual extraction.
                    if (rootDirs.Count == 1)
                    {
                        string jdkDir = Path.Combine(Ftp4EloGlobals.JavaPath, rootDirs[0]);
                        zipUtils.UnzipFile(zipFile, Ftp4EloGlobals.JavaPath);
                        DialogTools.ShowInfoBox("Downloaded JDK file/extracted to: " + jdkDir, null, false);
                    }
                    else
                    {
                        DialogTools.ShowInfoBox("Downloaded JDK ZIP file to " + zipFile + "\r\nMultiple root directories found.\r\nPlease extract manually.", null, false);
                    }
                }
            }
        }

        private void btnPowerShell_ItemClick(object sender, ItemClickEventArgs e)
        {
            string powerShellExe = "powershell_ise.exe";
            ProcessStartInfo startInfo = new ProcessStartInfo();
            string modulePath = Environment.GetEnvironmentVariable("PSModulePath");
            // The module folder is "PowerShell" next to the executable's parent folder. For
            // example, C:\App\bin\Config.exe gives C:\App\PowerShell.
            string ownModules = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
            ownModules = Path.Combine(ownModules, "PowerShell");

            if (Directory.Exists(ownModules))
            {
                // The folder is added only once. The case-insensitive containment check avoids
                // appending it again when it is already on the path.
                if (!modulePath.ToLower().Contains(ownModules.ToLower()))
                {
                    modulePath = modulePath + ";" + ownModules;
                }
            }

            startInfo.FileName = powerShellExe;
            startInfo.Environment["PSModulePath"] = modulePath;
            startInfo.Environment["DDI.HomeDir"] = Ftp4EloConfigDashboard.HomePath;
            // Shell execution must be off, because StartInfo.Environment is applied to the child
            // process only when the process is started directly.
            startInfo.UseShellExecute = false;
            using (Process.Start(startInfo))
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            DevExpress.Utils.Animation.PushTransition pushTransition1 = new DevExpress.Utils.Animation.PushTransition();
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.imageCollection2 = new DevExpress.Utils.ImageCollection(this.components);
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.lblFileName = new DevExpress.XtraBars.BarStaticItem();
            this.btnSiteLink = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.btnSave = new DevExpress.XtraBars.BarButtonItem();
            this.btnClose = new DevExpress.XtraBars.BarButtonItem();
            this.btnAbout = new DevExpress.XtraBars.BarButtonItem();
            this.btnInternet = new DevExpress.XtraBars.BarButtonItem();
            this.btnNew = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonGroup1 = new DevExpress.XtraBars.BarButtonGroup();
            this.barButtonGroup2 = new DevExpress.XtraBars.BarButtonGroup();
            this.btnEdit = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.miExport = new DevExpress.XtraBars.BarSubItem();
            this.miExportConfigAsZip = new DevExpress.XtraBars.BarButtonItem();
            this.miExportEnvAsText = new DevExpress.XtraBars.BarButtonItem();
            this.miExportImportJobs = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonGroup3 = new DevExpress.XtraBars.BarButtonGroup();
            this.btnSupport = new DevExpress.XtraBars.BarButtonItem();
            this.btnUpdate = new DevExpress.XtraBars.BarButtonItem();
            this.miDocumentation = new DevExpress.XtraBars.BarButtonItem();
            this.btnAdjustEclipseLibraries = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenEclipse = new DevExpress.XtraBars.BarButtonItem();
            this.mnuDevLinks = new DevExpress.XtraBars.BarSubItem();
            this.miImport = new DevExpress.XtraBars.BarSubItem();
            this.miImportImportJob = new DevExpress.XtraBars.BarButtonItem();
            this.btnEncodePassword = new DevExpress.XtraBars.BarButtonItem();
            this.btnQueryDesigner = new DevExpress.XtraBars.BarButtonItem();
            this.btnDownloadJDK = new DevExpress.XtraBars.BarButtonItem();
            this.btnPowerShell = new DevExpress.XtraBars.BarButtonItem();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.rpMain = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup4 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rgSupport = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpGrpExit = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpDevelopment = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup5 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgDevLinks = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgUtils = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rbgGroup = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgPowerShell = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.tvExplorer = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ilTreeView = new System.Windows.Forms.ImageList(this.components);
            this.iExit = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.tmrInitSockets = new System.Windows.Forms.Timer(this.components);
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.dockPanel1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.workspaceManager1 = new DevExpress.Utils.WorkspaceManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.dockPanel1.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tvExplorer)).BeginInit();
            this.SuspendLayout();
            // ribbon
            this.ribbon.ApplicationButtonImageOptions.Image = global::FTP4ELOConfig.Properties.Resources.ftp4elo21;
            this.ribbon.ApplicationButtonText = null;
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Images = this.imageCollection2;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem,
            this.barStaticItem1,
            this.lblFileName,
            this.btnSiteLink,
            this.btnSave,
            this.btnClose,
            this.btnAbout,
            this.btnInternet,
            this.btnNew,
            this.barButtonGroup1,
            this.barButtonGroup2,
            this.barButtonItem1,
            this.btnEdit,
            this.btnDelete,
            this.miExport,
            this.miExportConfigAsZip,
            this.barButtonGroup3,
            this.btnSupport,
            this.btnUpdate,
            this.miDocumentation,
            this.miExportEnvAsText,
            this.miExportImportJobs,
            this.btnAdjustEclipseLibraries,
            this.btnOpenEclipse,
            this.mnuDevLinks,
            this.miImport,
            this.miImportImportJob,
            this.btnEncodePassword,
            this.btnQueryDesigner,
            this.btnDownloadJDK,
            this.btnPowerShell});
            this.ribbon.LargeImages = this.imageCollection1;
            this.ribbon.Location = new System.Drawing.Point(0, 0);
            this.ribbon.MaxItemId = 39;
            this.ribbon.Name = "ribbon";
            this.ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.rpMain,
            this.rpDevelopment});
            this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1});
            this.ribbon.Size = new System.Drawing.Size(941, 158);
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.TransparentEditorsMode = DevExpress.Utils.DefaultBoolean.True;
            this.ribbon.ApplicationButtonDoubleClick += new System.EventHandler(this.ribbon_ApplicationButtonDoubleClick);
            // imageCollection2
            this.imageCollection2.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection2.ImageStream")));
            // barStaticItem1
            this.barStaticItem1.Caption = "Ready";
            this.barStaticItem1.Id = 0;
            this.barStaticItem1.Name = "barStaticItem1";
            // lblFileName
            this.lblFileName.Caption = "#filename";
            this.lblFileName.Id = 1;
            this.lblFileName.Name = "lblFileName";
            // btnSiteLink
            this.btnSiteLink.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.btnSiteLink.CanOpenEdit = false;
            this.btnSiteLink.Edit = this.repositoryItemPictureEdit1;
            this.btnSiteLink.EditWidth = 120;
            this.btnSiteLink.Id = 5;
            this.btnSiteLink.Name = "btnSiteLink";
            this.btnSiteLink.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSiteLink_ItemPress);
            // repositoryItemPictureEdit1
            this.repositoryItemPictureEdit1.AllowFocused = false;
            this.repositoryItemPictureEdit1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // btnSave
            this.btnSave.Caption = "Save";
            this.btnSave.Enabled = false;
            this.btnSave.Id = 6;
            this.btnSave.ImageOptions.ImageIndex = 10;
            this.btnSave.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnSave.ImageOptions.SvgImage")));
            this.btnSave.Name = "btnSave";
            this.btnSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSave_ItemClick);
            // btnClose
            this.btnClose.Caption = "Exit";
            this.btnClose.Id = 7;
            this.btnClose.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.ImageOptions.Image")));
            this.btnClose.ImageOptions.ImageIndex = 22;
            this.btnClose.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnClose.ImageOptions.LargeImage")));
            this.btnClose.Name = "btnClose";
            this.btnClose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnClose_ItemClick);
            // btnAbout
            this.btnAbout.Caption = "About {0}";
            this.btnAbout.Id = 9;
            this.btnAbout.ImageOptions.ImageIndex = 28;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btnAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAbout_ItemClick);
            // btnInternet
            this.btnInternet.Caption = "Visit {0} webpage";
            this.btnInternet.Id = 12;
            this.btnInternet.ImageOptions.ImageIndex = 24;
            this.btnInternet.Name = "btnInternet";
            this.btnInternet.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btnInternet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnInternet_ItemClick);
            // btnNew
            this.btnNew.Caption = "New";
            this.btnNew.DropDownControl = this.popupMenu1;
            this.btnNew.Enabled = false;
            this.btnNew.Id = 13;
            this.btnNew.ImageOptions.LargeImageIndex = 0;
            this.btnNew.Name = "btnNew";
            this.btnNew.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnNew_ItemClick);
            // popupMenu1
            this.popupMenu1.ItemLinks.Add(this.barButtonItem1);
            this.popupMenu1.Name = "popupMenu1";
            this.popupMenu1.Ribbon = this.ribbon;
            // barButtonItem1
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 16;
            this.barButtonItem1.Name = "barButtonItem1";
            // barButtonGroup1
            this.barButtonGroup1.Caption = "barButtonGroup1";
            this.barButtonGroup1.Id = 14;
            this.barButtonGroup1.Name = "barButtonGroup1";
            // barButtonGroup2
            this.barButtonGroup2.Caption = "barButtonGroup2";
            this.barButtonGroup2.Id = 15;
            this.barButtonGroup2.Name = "barButtonGroup2";
            // btnEdit
            this.btnEdit.Caption = "Edit";
            this.btnEdit.Enabled = false;
            this.btnEdit.Id = 17;
            this.btnEdit.ImageOptions.ImageIndex = 27;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnEdit_ItemClick);
            // btnDelete
            this.btnDelete.Caption = "Delete";
            this.btnDelete.Enabled = false;
            this.btnDelete.Id = 18;
            this.btnDelete.ImageOptions.ImageIndex = 13;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDelete_ItemClick);
            // miExport
            this.miExport.Caption = "Export";
            this.miExport.Id = 20;
            this.miExport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miExport.ImageOptions.SvgImage")));
            this.miExport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.miExportConfigAsZip),
            new DevExpress.XtraBars.LinkPersistInfo(this.miExportEnvAsText),
            new DevExpress.XtraBars.LinkPersistInfo(this.miExportImportJobs)});
            this.miExport.Name = "miExport";
            // miExportConfigAsZip
            this.miExportConfigAsZip.Caption = "Config as ZIP";
            this.miExportConfigAsZip.Id = 21;
            this.miExportConfigAsZip.Name = "miExportConfigAsZip";
            this.miExportConfigAsZip.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miExportConfigAsZip_ItemClick);
            // miExportEnvAsText
            this.miExportEnvAsText.Caption = "Environment as text";
            this.miExportEnvAsText.Id = 27;
            this.miExportEnvAsText.Name = "miExportEnvAsText";
            this.miExportEnvAsText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miExportEnvAsText_ItemClick);
            // miExportImportJobs
            this.miExportImportJobs.Caption = "Import jobs...";
            this.miExportImportJobs.Id = 28;
            this.miExportImportJobs.Name = "miExportImportJobs";
            this.miExportImportJobs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miExportImportJobs_ItemClick);
            // barButtonGroup3
            this.barButtonGroup3.Caption = "barButtonGroup3";
            this.barButtonGroup3.CategoryGuid = new System.Guid("6ffddb2b-9015-4d97-a4c1-91613e0ef537");
            this.barButtonGroup3.Id = 23;
            this.barButtonGroup3.Name = "barButtonGroup3";
            // btnSupport
            this.btnSupport.Caption = "Support tool";
            this.btnSupport.Id = 24;
            this.btnSupport.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSupport.ImageOptions.Image")));
            this.btnSupport.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnSupport.ImageOptions.LargeImage")));
            this.btnSupport.Name = "btnSupport";
            this.btnSupport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSupport_ItemClick);
            // btnUpdate
            this.btnUpdate.Caption = "Check for update";
            this.btnUpdate.Id = 25;
            this.btnUpdate.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdate.ImageOptions.Image")));
            this.btnUpdate.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnUpdate.ImageOptions.LargeImage")));
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnUpdate_ItemClick);
            // miDocumentation
            this.miDocumentation.Caption = "Documentation";
            this.miDocumentation.Id = 26;
            this.miDocumentation.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("miDocumentation.ImageOptions.Image")));
            this.miDocumentation.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("miDocumentation.ImageOptions.LargeImage")));
            this.miDocumentation.Name = "miDocumentation";
            this.miDocumentation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miDocumentation_ItemClick);
            // btnAdjustEclipseLibraries
            this.btnAdjustEclipseLibraries.Caption = "Relocate Eclipse libraries";
            this.btnAdjustEclipseLibraries.Id = 29;
            this.btnAdjustEclipseLibraries.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAdjustEclipseLibraries.ImageOptions.SvgImage")));
            this.btnAdjustEclipseLibraries.Name = "btnAdjustEclipseLibraries";
            this.btnAdjustEclipseLibraries.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAdjustEclipseLibraries_ItemClick);
            // btnOpenEclipse
            this.btnOpenEclipse.Caption = "Open Eclipse IDE";
            this.btnOpenEclipse.Id = 30;
            this.btnOpenEclipse.ImageOptions.SvgImage = global::FTP4ELOConfig.Properties.Resources.Papirus_Team_Papirus_Apps_Eclipse;
            this.btnOpenEclipse.Name = "btnOpenEclipse";
            this.btnOpenEclipse.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOpenEclipse_ItemClick);
            // mnuDevLinks
            this.mnuDevLinks.Caption = "Developer Links";
            this.mnuDevLinks.Id = 31;
            this.mnuDevLinks.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("mnuDevLinks.ImageOptions.SvgImage")));
            this.mnuDevLinks.Name = "mnuDevLinks";
            // miImport
            this.miImport.Caption = "Import";
            this.miImport.Id = 33;
            this.miImport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miImport.ImageOptions.SvgImage")));
            this.miImport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.miImportImportJob)});
            this.miImport.Name = "miImport";
            // miImportImportJob
            this.miImportImportJob.Caption = "Import job...";
            this.miImportImportJob.Id = 34;
            this.miImportImportJob.Name = "miImportImportJob";
            this.miImportImportJob.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miImportImportJob_ItemClick);
            // btnEncodePassword
            this.btnEncodePassword.Caption = "Encode password";
            this.btnEncodePassword.Id = 35;
            this.btnEncodePassword.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnEncodePassword.ImageOptions.SvgImage")));
            this.btnEncodePassword.Name = "btnEncodePassword";
            this.btnEncodePassword.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnEncodePassword_ItemClick);
            // btnQueryDesigner
            this.btnQueryDesigner.Caption = "Query-Designer";
            this.btnQueryDesigner.Id = 36;
            this.btnQueryDesigner.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnQueryDesigner.ImageOptions.SvgImage")));
            this.btnQueryDesigner.Name = "btnQueryDesigner";
            this.btnQueryDesigner.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnQueryDesigner_ItemClick);
            // btnDownloadJDK
            this.btnDownloadJDK.Caption = "JDK Download";
            this.btnDownloadJDK.Id = 37;
            this.btnDownloadJDK.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDownloadJDK.ImageOptions.SvgImage")));
            this.btnDownloadJDK.Name = "btnDownloadJDK";
            this.btnDownloadJDK.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDownloadJDK_ItemClick);
            // btnPowerShell
            this.btnPowerShell.Caption = "PowerShell";
            this.btnPowerShell.Id = 38;
            this.btnPowerShell.ImageOptions.SvgImage = global::FTP4ELOConfig.Properties.Resources.powershell_types_svgrepo_com;
            this.btnPowerShell.Name = "btnPowerShell";
            this.btnPowerShell.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnPowerShell_ItemClick);
            // imageCollection1
            this.imageCollection1.ImageSize = new System.Drawing.Size(32, 32);
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            // rpMain
            this.rpMain.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup1,
            this.ribbonPageGroup4,
            this.rgSupport,
            this.ribbonPageGroup3,
            this.rpGrpExit});
            this.rpMain.Name = "rpMain";
            this.rpMain.Text = "Main";
            // ribbonPageGroup1
            this.ribbonPageGroup1.ItemLinks.Add(this.btnNew);
            this.ribbonPageGroup1.ItemLinks.Add(this.btnSave, true);
            this.ribbonPageGroup1.ItemLinks.Add(this.miExport);
            this.ribbonPageGroup1.ItemLinks.Add(this.miImport);
            this.ribbonPageGroup1.ItemLinks.Add(this.miDocumentation);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "File";
            // ribbonPageGroup4
            this.ribbonPageGroup4.ItemLinks.Add(this.btnEdit);
            this.ribbonPageGroup4.ItemLinks.Add(this.btnDelete);
            this.ribbonPageGroup4.Name = "ribbonPageGroup4";
            this.ribbonPageGroup4.Text = "Edit";
            // rgSupport
            this.rgSupport.ItemLinks.Add(this.btnSupport);
            this.rgSupport.ItemLinks.Add(this.btnUpdate);
            this.rgSupport.Name = "rgSupport";
            this.rgSupport.Text = "Support";
            // ribbonPageGroup3
            this.ribbonPageGroup3.ItemLinks.Add(this.btnAbout);
            this.ribbonPageGroup3.ItemLinks.Add(this.btnInternet);
            this.ribbonPageGroup3.Name = "ribbonPageGroup3";
            this.ribbonPageGroup3.Text = "About";
            // rpGrpExit
            this.rpGrpExit.ItemLinks.Add(this.btnClose);
            this.rpGrpExit.Name = "rpGrpExit";
            this.rpGrpExit.Text = "Exit";
            // rpDevelopment
            this.rpDevelopment.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup5,
            this.rpgDevLinks,
            this.rpgUtils,
            this.rbgGroup,
            this.rpgPowerShell});
            this.rpDevelopment.Name = "rpDevelopment";
            this.rpDevelopment.Text = "Development";
            // ribbonPageGroup5
            this.ribbonPageGroup5.ItemLinks.Add(this.btnOpenEclipse);
            this.ribbonPageGroup5.ItemLinks.Add(this.btnAdjustEclipseLibraries);
            this.ribbonPageGroup5.Name = "ribbonPageGroup5";
            this.ribbonPageGroup5.Text = "Eclipse";
            // rpgDevLinks
            this.rpgDevLinks.ItemLinks.Add(this.mnuDevLinks);
            this.rpgDevLinks.ItemLinks.Add(this.btnDownloadJDK);
            this.rpgDevLinks.Name = "rpgDevLinks";
            this.rpgDevLinks.Text = "Links";
            // rpgUtils
            this.rpgUtils.ItemLinks.Add(this.btnEncodePassword);
            this.rpgUtils.Name = "rpgUtils";
            this.rpgUtils.Text = "Utils";
            // rbgGroup
            this.rbgGroup.ItemLinks.Add(this.btnQueryDesigner);
            this.rbgGroup.Name = "rbgGroup";
            this.rbgGroup.Text = "Query Designer";
            // rpgPowerShell
            this.rpgPowerShell.ItemLinks.Add(this.btnPowerShell);
            this.rpgPowerShell.Name = "rpgPowerShell";
            this.rpgPowerShell.Text = "Powershell";
            // ribbonStatusBar
            this.ribbonStatusBar.ItemLinks.Add(this.barStaticItem1);
            this.ribbonStatusBar.ItemLinks.Add(this.lblFileName);
            this.ribbonStatusBar.ItemLinks.Add(this.btnSiteLink);
            this.ribbonStatusBar.Location = new System.Drawing.Point(0, 684);
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            this.ribbonStatusBar.Size = new System.Drawing.Size(941, 24);
            // tvExplorer
            this.tvExplorer.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1});
            this.tvExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvExplorer.Location = new System.Drawing.Point(0, 0);
            this.tvExplorer.Name = "tvExplorer";
            this.tvExplorer.OptionsBehavior.Editable = false;
            this.tvExplorer.OptionsView.ShowColumns = false;
            this.tvExplorer.OptionsView.ShowHorzLines = false;
            this.tvExplorer.OptionsView.ShowIndicator = false;
            this.tvExplorer.OptionsView.ShowVertLines = false;
            this.tvExplorer.SelectImageList = this.ilTreeView;
            this.tvExplorer.Size = new System.Drawing.Size(221, 497);
            this.tvExplorer.StateImageList = this.ilTreeView;
            this.tvExplorer.TabIndex = 1;
            this.tvExplorer.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvExplorer_KeyUp);
            // treeListColumn1
            this.treeListColumn1.Caption = "Navigation";
            this.treeListColumn1.FieldName = "Caption";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // ilTreeView
            this.ilTreeView.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilTreeView.ImageSize = new System.Drawing.Size(16, 16);
            this.ilTreeView.TransparentColor = System.Drawing.Color.Transparent;
            // iExit
            this.iExit.Caption = "E&xit";
            this.iExit.CategoryGuid = new System.Guid("4b511317-d784-42ba-b4ed-0d2a746d6c1f");
            this.iExit.Description = "Closes this program after prompting you to save unsaved document.";
            this.iExit.Hint = "Closes this program after prompting you to save unsaved document.";
            this.iExit.Id = 6;
            this.iExit.ImageOptions.ImageIndex = 22;
            this.iExit.ImageOptions.LargeImageIndex = 1;
            this.iExit.Name = "iExit";
            // barEditItem1
            this.barEditItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItem1.CanOpenEdit = false;
            this.barEditItem1.Edit = null;
            this.barEditItem1.EditWidth = 130;
            this.barEditItem1.Id = 94;
            this.barEditItem1.Name = "barEditItem1";
            // tmrInitSockets
            this.tmrInitSockets.Enabled = true;
            this.tmrInitSockets.Interval = 50;
            this.tmrInitSockets.Tick += new System.EventHandler(this.tmrInitSockets_Tick);
            // dockManager1
            this.dockManager1.Form = this;
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.dockPanel1});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl",
            "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl",
            "DevExpress.XtraBars.ToolbarForm.ToolbarFormControl"});
            this.dockManager1.RegisterDockPanel += new DevExpress.XtraBars.Docking.DockPanelEventHandler(this.dockManager1_RegisterDockPanel);
            // dockPanel1
            this.dockPanel1.Controls.Add(this.dockPanel1_Container);
            this.dockPanel1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.dockPanel1.ID = new System.Guid("a253755d-1c80-4c03-9008-3a7417f41800");
            this.dockPanel1.Location = new System.Drawing.Point(0, 158);
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.OriginalSize = new System.Drawing.Size(228, 200);
            this.dockPanel1.Size = new System.Drawing.Size(228, 526);
            this.dockPanel1.Text = "Navigation";
            // dockPanel1_Container
            this.dockPanel1_Container.Controls.Add(this.tvExplorer);
            this.dockPanel1_Container.Location = new System.Drawing.Point(3, 26);
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            this.dockPanel1_Container.Size = new System.Drawing.Size(221, 497);
            this.dockPanel1_Container.TabIndex = 0;
            // standaloneBarDockControl1
            this.standaloneBarDockControl1.CausesValidation = false;
            this.standaloneBarDockControl1.Location = new System.Drawing.Point(342, 675);
            this.standaloneBarDockControl1.Manager = null;
            this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            this.standaloneBarDockControl1.Size = new System.Drawing.Size(8, 8);
            this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
            // workspaceManager1
            this.workspaceManager1.TargetControl = this;
            this.workspaceManager1.TransitionType = pushTransition1;
            // FormMain
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(941, 708);
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.standaloneBarDockControl1);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("FormMain.IconOptions.Icon")));
            this.Name = "FormMain";
            this.Ribbon = this.ribbon;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.StatusBar = this.ribbonStatusBar;
            this.Text = "{0} Config";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.dockPanel1.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tvExplorer)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// A WebClient that remembers the file name announced in each HTTP response's
        /// Content-Disposition header, after the base class has produced the response.
        /// </summary>
        public class XWebClient : WebClient
        {
            protected override WebResponse GetWebResponse(WebRequest request)
            {
                WebResponse response = base.GetWebResponse(request);
                // Try to extract filename from content-disposition header
                HttpWebResponse http = response as HttpWebResponse;
                if (http != null)
                {
                    string cd = http.GetResponseHeader("Content-Disposition");
                    if (!string.IsNullOrEmpty(cd))
                    {
                        // simple parse for filename="..." (or filename=... without quotes)
                        string marker = "filename=";
                        // LastIndexOf takes the last "filename=" in the header. For example,
                        // attachment; filename="jdk.zip" yields jdk.zip once the quotes are
                        // trimmed.
                        int idx = cd.LastIndexOf(marker);
                        if (idx != -1)
                        {
                            string fname = cd.Substring(idx + marker.Length).Trim('"');
                            // store the filename in a field for later retrieval
                            m_lastFileName = fname;
                        }
                    }
                }
                return response;
            }

            public string LastFileName { get { return m_lastFileName; } }

            /// <summary>
            /// This field is not reset. A later response without the header leaves the earlier name
            /// in LastFileName.
            /// </summary>
            private string m_lastFileName = null;
        }

        #endregion
    }
}
