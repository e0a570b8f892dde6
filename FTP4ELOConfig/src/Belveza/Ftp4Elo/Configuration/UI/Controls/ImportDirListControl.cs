/*
 * Lists the import directories of a ServerConfig through m_source and runs New, Edit and Delete on
 * them. Execute edits through FormObjectEdit or asks before deleting, changes the bound list, then
 * calls OnChanged, which marks the ServerConfig dirty. A cancelled dialog or an empty selection
 * returns before that, so nothing is marked.
 */
using Belveza.Ftp4Elo.Configuration.UI.Forms;
using DevExpress.XtraEditors;
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI.Controls
{
    /// <summary>
    /// The import jobs of the ServerConfig with New, Edit and Delete; each change marks the ServerConfig dirty.
    /// </summary>
    public class ImportDirListControl : ListControl, IContextControl
    {
        private ServerConfig m_config = null;

        public ImportDirListControl(ServerConfig config)
        {
            Text = "Import jobs";
            Config = config;
        }

        public ServerConfig Config
        {
            get { return m_config; }
            set
            {
                m_config = value;
                // A null config throws here, because ImportDirectories is read from it.
                m_source.DataSource = value.ImportDirectories;
            }
        }

        public bool SupportsAction(ContextAction action)
        {
            // Every action is offered, and Execute treats any action other than New and Edit as
            // Delete.
            return true;
        }

        public void Execute(ContextAction action)
        {
            CloseEditor();
            IList selected = GetSelectedObjects();
            if (action == ContextAction.New)
            {
                // A new job gets a fresh id of 32 hex digits, which is the Guid "N" format without
                // dashes.
                ImportDir created = FormObjectEdit.Edit(this, "New import job", new ImportDir { Id = Guid.NewGuid().ToString("N") });
                if (created == null)
                    return;
                m_source.Add(created);
            }
            else if (action == ContextAction.Edit)
            {
                // Only the first selected job is edited, and a null result from
                // FormObjectEdit.Edit counts as cancel.
                ImportDir edited = selected.Count == 0 ? null : FormObjectEdit.Edit(this, "Edit import job", (ImportDir)selected[0]);
                if (edited == null)
                    return;
                // The edited object takes the selected one's place at the same index.
                m_source[m_source.IndexOf(selected[0])] = edited;
            }
            else
            {
                if (selected.Count == 0 || XtraMessageBox.Show(string.Format("Delete {0} import job(s)?", selected.Count), "QUESTION", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                foreach (object item in selected)
                    m_source.Remove(item);
            }
            OnChanged();
        }

        protected override void OnChanged()
        {
            m_config.SetDirty();
        }
    }
}
