/*
 * Runs FileDownloadAction objects one at a time in a fixed-size dialog, showing each one's URL and
 * progress. The chain starts when the form is first shown. Each action gets the shared progress
 * bar and a callback that starts the next one. After the last action, DialogResult becomes OK,
 * which closes a dialog shown modally.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog that runs actions, such as downloads, one after another with their progress, and closes when done.
    /// </summary>
    public class StatusDialog : Form
    {
        /// <summary>
        /// One action per URL, in the order given to CreateFileDownloadDialog.
        /// </summary>
        private readonly FileDownloadAction[] m_actions;
        private readonly Label m_label = new Label { Bounds = new Rectangle(10, 10, 460, 20), AutoEllipsis = true };
        private readonly ProgressBar m_progress = new ProgressBar { Bounds = new Rectangle(10, 35, 460, 22) };

        private StatusDialog(FileDownloadAction[] actions)
        {
            m_actions = actions;
            Controls.AddRange(new Control[] { m_label, m_progress });
            Text = "Download";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(480, 67);
        }

        public IList Actions
        {
            get { return m_actions; }
        }

        public static StatusDialog CreateFileDownloadDialog(string[] urls)
        {
            return new StatusDialog(urls.Select(u => new FileDownloadAction(u)).ToArray());
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting here instead of in the constructor lets the window appear before the first
            // action begins.
            run(0);
        }

        private void run(int index)
        {
            // index reaches Length only once every action has called back; with an empty URL array
            // this happens on the very first call.
            if (index == m_actions.Length)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            m_label.Text = m_actions[index].Url;
            // The bar is reset for each action, so it shows the progress of the current download
            // rather than of the whole list.
            m_progress.Value = 0;
            m_actions[index].Start(m_progress, () => run(index + 1));
        }
    }
}
