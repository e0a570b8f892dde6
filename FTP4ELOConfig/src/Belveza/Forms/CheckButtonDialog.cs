using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog with a check box per option and OK/Cancel; a check box writes its state to the "Checked" column of its option's row.
    /// </summary>
    public class CheckButtonDialog : OptionDialog
    {
        private DataTable m_table = new ObjectDataTable(new object[0]);

        /// <summary>
        /// The indexes of the checked options.
        /// </summary>
        public IList SelectedValues
        {
            get { return Enumerable.Range(0, m_table.Rows.Count).Where(i => (bool)m_table.Rows[i]["Checked"]).Cast<object>().ToList(); }
        }

        public void SetOptions(string[] options)
        {
            SetOptions(new ObjectDataTable(options));
        }

        internal void SetOptions(DataTable table)
        {
            m_table = table;
        }

        protected override void OnLoad(EventArgs e)
        {
            foreach (DataRow row in m_table.Rows)
            {
                CheckBox box = new CheckBox { Text = (string)row["Caption"], Checked = (bool)row["Checked"], AutoSize = true };
                box.CheckedChanged += (sender, args) => row["Checked"] = box.Checked;
                m_options.Controls.Add(box);
            }
            ClientSize = new Size(390, Math.Min(600, 95 + 26 * m_table.Rows.Count));
            base.OnLoad(e);
        }
    }
}
