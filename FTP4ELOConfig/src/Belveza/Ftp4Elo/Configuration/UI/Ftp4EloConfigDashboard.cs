/*
 * A configuration dashboard that lists, under the tree root, the import jobs, the service and one
 * node per config in the JSON config store, and opens each as a docked panel on demand. Each
 * node's Tag holds a key: a control's class name, or a JsonConfigReference written as JSON.
 * showNode looks for an open panel whose control gives the same key through keyOf, and otherwise
 * builds the control with GetControlFromClassName or GetJsonControl. The active panel's control
 * becomes InnerCtxControl, and SupportsAction and Execute forward ribbon actions to it. Init works
 * on the static instance, so RootNode, DockManager, MainForm and DataSource must be set before it
 * runs.
 */
using Belveza.Ftp4Elo.Configuration.UI.Controls;
using Belveza.Runtime.Wrappers.ExchangeWS;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList.Nodes;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// The dashboard of the server's configuration: its tree, its controls and its JSON config store.
    /// </summary>
    public class Ftp4EloConfigDashboard : ConfigDashboard, IContextControl
    {
        private static Ftp4EloConfigDashboard s_instance = null;

        public Ftp4EloConfigDashboard()
        {
            // Each construction replaces the instance, so GetInstance and Init only see the
            // dashboard built last.
            s_instance = this;
        }

        // The ServerConfig; a new one refills the tree and the open import job list.
        public override object DataSource
        {
            get { return base.DataSource; }
            // fillTree reads RootNode and ControlImportDirs reads DockManager, so both must be set
            // before the first assignment.
            set
            {
                base.DataSource = value;
                if (ControlImportDirs != null)
                    ControlImportDirs.Config = (ServerConfig)value;
                fillTree();
            }
        }

        public static JsonConfigStore ConfigStore
        {
            get { return JsonConfigStore.GetSingleton(); }
        }

        public static string HomePath
        {
            get { return Ftp4EloGlobals.HomePath; }
        }

        public static string LibPath
        {
            get { return Ftp4EloGlobals.LibPath; }
        }

        public static string ServiceName
        {
            get { return "FTP4ELO"; }
        }

        public static string SupportToolPath
        {
            get { return Path.Combine(Ftp4EloGlobals.BinPath, "SupportTool.exe"); }
        }

        public ImportDirListControl ControlImportDirs
        {
            // This is null until an import job panel has been opened.
            get { return DockManager.Panels.Select(p => p.Tag).OfType<ImportDirListControl>().FirstOrDefault(); }
        }

        public static Ftp4EloConfigDashboard GetInstance()
        {
            return s_instance;
        }

        // Loads the JSON config store from the folder of Server.xml, fills the tree and follows the tree and the dock panels.
        public static void Init()
        {
            Ftp4EloConfigDashboard dashboard = s_instance;
            // The store loads from the folder of the ServerConfig's file, e.g. a config at
            // C:\ftp4elo\conf\Server.xml gives C:\ftp4elo\conf.
            ConfigStore.Load(Path.GetDirectoryName(((ServerConfig)dashboard.DataSource).FileName));
            // The tree is refilled because a fill made before the load had no JSON config nodes.
            dashboard.fillTree();
            dashboard.RootNode.TreeList.FocusedNodeChanged += (sender, e) => dashboard.showNode(e.Node);
            // MouseUp also shows the focused node, so a click on a node that already has focus
            // still brings its panel forward, since FocusedNodeChanged is not raised for it.
            dashboard.RootNode.TreeList.MouseUp += (sender, e) => dashboard.showNode(dashboard.RootNode.TreeList.FocusedNode);
            dashboard.DockManager.ActivePanelChanged += (sender, e) =>
            {
                // A null panel clears the context; a panel whose Tag is not a Control leaves the
                // current context as it is.
                if (e.Panel == null || e.Panel.Tag is Control)
                    dashboard.setActive(e.Panel);
            };
            dashboard.DockManager.ClosedPanel += (sender, e) =>
            {
                // Closing the panel of the context control clears InnerCtxControl, so actions no
                // longer reach that control.
                if (e.Panel.Tag == dashboard.InnerCtxControl)
                    dashboard.setActive(null);
            };
            // On first show, the panel that is already active becomes the context.
            dashboard.MainForm.Shown += (sender, e) => dashboard.setActive(dashboard.DockManager.ActivePanel);
        }

        public Control GetControlFromClassName(string className)
        {
            if (className == typeof(ImportDirListControl).FullName)
                return new ImportDirListControl((ServerConfig)DataSource);
            if (className == typeof(ServiceControllerControl).FullName)
                return new ServiceControllerControl(ServiceName);
            return null;
        }

        // A property grid on the JSON config the reference names (null if the store has none); an edit marks the store dirty.
        public Control GetJsonControl(JsonConfigReference reference, object owner)
        {
            ExchangeWebConfig config;
            // reference.FileName is the store's key, just as fillTree took it from the store.
            if (!ConfigStore.Configs.TryGetValue(reference.FileName, out config))
                return null;
            // Followed per property: Mono's grid raises no PropertyValueChanged when the setter changes the value (Password).
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(config))
                property.AddValueChanged(config, (sender, e) => ConfigStore.SetDirty(reference.FileName));
            return new PropertyGrid { SelectedObject = config, Text = config.Name, Tag = reference, ToolbarVisible = false };
        }

        // The key a panel is saved under in the layout: the JSON reference, else the control's class name.
        private static string keyOf(Control control)
        {
            JsonConfigReference reference = control.Tag as JsonConfigReference;
            // Written without formatting, this is the same string that fillTree puts in a node's
            // Tag, e.g. {"FileName":"exchange.json"}, so showNode can match a panel to its node.
            return reference != null ? reference.ToJson(Formatting.None) : control.GetType().FullName;
        }

        private void fillTree()
        {
            // The root takes focus before its children are cleared.
            RootNode.TreeList.FocusedNode = RootNode;
            RootNode.Nodes.Clear();
            addNode("Import jobs", "importdir", typeof(ImportDirListControl).FullName);
            addNode("Service " + ServiceName, "service", typeof(ServiceControllerControl).FullName);
            foreach (var config in ConfigStore.Configs)
                addNode(config.Value.Name, "jsonconfig", new JsonConfigReference { FileName = config.Key }.ToJson(Formatting.None));
            RootNode.Expand();
        }

        private void addNode(string caption, string icon, string key)
        {
            TreeListNode node = RootNode.TreeList.AppendNode(new object[] { caption }, RootNode);
            // The node shows the same image whether or not it is selected.
            node.ImageIndex = node.SelectImageIndex = UiIconHelper.EnsureImageIndex(RootNode.TreeList.SelectImageList, icon);
            node.Tag = key;
        }

        // Brings the node's panel forward, opening it as a tab first if it is not open.
        private void showNode(TreeListNode node)
        {
            string key = node == null ? null : node.Tag as string;
            if (key == null)
                return;
            // Matching on the key keeps one panel per node, so a second click reuses the open
            // panel.
            DockPanel panel = DockManager.Panels.FirstOrDefault(p => p.Tag is Control && keyOf((Control)p.Tag) == key);
            if (panel == null)
            {
                // A key written by ToJson starts with "{"; any other key is taken as a class name.
                Control control = key.StartsWith("{") ? GetJsonControl(JsonConfigReference.FromJson(key), null) : GetControlFromClassName(key);
                panel = DockManager.AddPanel(DockingStyle.Fill);
                panel.Text = control.Text;
                panel.Tag = control;
                control.Dock = DockStyle.Fill;
                panel.ControlContainer.Controls.Add(control);
            }
            DockManager.ActivePanel = panel;
            setActive(panel);
        }

        private void setActive(DockPanel panel)
        {
            // A panel whose Tag is not a Control gives a null context.
            InnerCtxControl = panel == null ? null : panel.Tag as Control;
            OnFlagsChanged();
        }

        public bool SupportsAction(ContextAction action)
        {
            // A context control that does not implement IContextControl supports no action.
            IContextControl control = InnerCtxControl as IContextControl;
            return control != null && control.SupportsAction(action);
        }

        public void Execute(ContextAction action)
        {
            IContextControl control = InnerCtxControl as IContextControl;
            if (control != null)
                control.Execute(action);
        }

        /// <summary>
        /// Names one JSON configuration of the store.
        /// </summary>
        public class JsonConfigReference
        {
            // The file's name in the store's folder.
            public string FileName { get; set; }

            public static JsonConfigReference FromJson(string json)
            {
                return JsonConvert.DeserializeObject<JsonConfigReference>(json);
            }

            public string ToJson(Formatting formatting)
            {
                return JsonConvert.SerializeObject(this, formatting);
            }
        }
    }
}
