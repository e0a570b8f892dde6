using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// The navigation of a configuration tool: a tree root, the dock panels and the main form.
    /// </summary>
    public class ConfigDashboard
    {
        private TreeListNode m_rootNode = null;

        // No licence scheme exists: nothing names a licensee.
        public static string LicenseeName
        {
            get { return null; }
        }

        public event EventHandler FlagsChanged;

        protected void OnFlagsChanged()
        {
            FlagsChanged?.Invoke(this, EventArgs.Empty);
        }

        public Branding Branding
        {
            get { return Branding.GetBranding(); }
        }

        public TreeListNode RootNode
        {
            get { return m_rootNode; }
            set { m_rootNode = value; }
        }

        public DockManager DockManager { get; set; }

        public Form MainForm { get; set; }

        public virtual object DataSource { get; set; }

        public Control InnerCtxControl { get; protected set; }

        public bool SupportsFeature(FeatureList feature)
        {
            return Branding.Features.Contains(feature);
        }
    }
}
