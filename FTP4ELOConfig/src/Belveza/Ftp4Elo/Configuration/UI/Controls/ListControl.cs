using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI.Controls
{
    /// <summary>
    /// A list of objects in a grid, one row each, its cells editable in place.
    /// </summary>
    public class ListControl : UserControl
    {
        protected readonly BindingSource m_source = new BindingSource();
        private object m_editedValue;
        protected readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        public ListControl()
        {
            m_grid.DataSource = m_source;
            m_grid.CellBeginEdit += (sender, e) => m_editedValue = m_grid[e.ColumnIndex, e.RowIndex].FormattedValue;
            m_grid.CellValueChanged += (sender, e) =>
            {
                if (!Equals(m_grid[e.ColumnIndex, e.RowIndex].FormattedValue, m_editedValue))
                    OnChanged();
            };
            Controls.Add(m_grid);
        }

        public void CloseEditor()
        {
            m_grid.EndEdit();
        }

        public IList GetSelectedObjects()
        {
            return m_grid.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => r.DataBoundItem).ToList();
        }

        // An object of the list has been changed, added or removed.
        protected virtual void OnChanged()
        {
        }
    }
}
