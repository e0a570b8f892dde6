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
        private readonly FlowLayoutPanel m_options = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly Label m_prompt = new Label { Dock = DockStyle.Top, Height = 25 };
        private DataRow[] m_rows = new DataRow[0];

        public RadioButtonDialog()
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.AddRange(new Control[] { m_options, m_prompt, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
            Padding = new Padding(10, 10, 10, 0);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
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
            m_prompt.Text = PromptText;
            m_rows = DataSource as DataRow[] ?? ((DataTable)DataSource).Select();
            foreach (DataRow row in m_rows)
                m_options.Controls.Add(new RadioButton { Text = Convert.ToString(row[DisplayMember]), AutoSize = true, Checked = m_options.Controls.Count == 0 });
            base.OnLoad(e);
        }
    }
}
