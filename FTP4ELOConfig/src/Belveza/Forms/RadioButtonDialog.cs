using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog with a radio button per row of its data source (DataRow[] or DataTable) and OK/Cancel; the first row is chosen at start.
    /// </summary>
    public class RadioButtonDialog : OptionDialog
    {
        private DataRow[] m_rows = new DataRow[0];

        public RadioButtonDialog()
        {
            ClientSize = new Size(390, 260);
        }

        public string ValueMember { get; set; }

        public string DisplayMember { get; set; }

        public object DataSource { get; set; }

        public int SelectedOptionIndex
        {
            get { return m_options.Controls.Cast<RadioButton>().ToList().FindIndex(r => r.Checked); }
        }

        public object SelectedOptionRow
        {
            get { return SelectedOptionIndex < 0 ? null : m_rows[SelectedOptionIndex]; }
        }

        protected override void OnLoad(EventArgs e)
        {
            m_rows = DataSource as DataRow[] ?? ((DataTable)DataSource).Select();
            foreach (DataRow row in m_rows)
                m_options.Controls.Add(new RadioButton { Text = Convert.ToString(row[DisplayMember]), AutoSize = true, Checked = m_options.Controls.Count == 0 });
            base.OnLoad(e);
        }
    }
}
