using System;
using System.Data;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog that offers options with a prompt.
    /// </summary>
    public class OptionDialog : Form
    {
        // The options, one control each, above the OK and Cancel buttons.
        protected readonly FlowLayoutPanel m_options = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly Label m_prompt = new Label { Dock = DockStyle.Top, Height = 25 };

        public OptionDialog()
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
        }

        public string PromptText { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            m_prompt.Text = PromptText;
            base.OnLoad(e);
        }

        /// <summary>
        /// A dialog with a check box per row of options (as an ObjectDataTable has them); the checks go to the rows.
        /// </summary>
        public static CheckButtonDialog CreateCheckButtonDialog(string title, string prompt, DataTable options)
        {
            CheckButtonDialog dialog = new CheckButtonDialog { Text = title, PromptText = prompt };
            dialog.SetOptions(options);
            return dialog;
        }
    }
}
