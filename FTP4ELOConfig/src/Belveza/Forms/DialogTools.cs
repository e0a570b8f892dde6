/*
 * Shows message boxes and a small input dialog, and keeps each form's window bounds and state in a
 * per-user file. RestoreFormPosition must run for a form before SaveFormPosition will write
 * anything. Restoring registers the form in a set, and only registered forms are saved, so a form
 * whose saved place was never applied cannot overwrite its file. Forms leave the set when they are
 * disposed.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// Message and input boxes, and the window places kept per user.
    /// </summary>
    public static class DialogTools
    {
        /// <summary>
        /// Forms whose place has been restored. Entries are removed on Disposed, so the set does
        /// not keep closed forms alive.
        /// </summary>
        private static readonly HashSet<Form> s_restoredForms = new HashSet<Form>();

        public static void ShowInfoBox(string text, string caption, bool beep)
        {
            if (beep)
                SystemSounds.Asterisk.Play();
            // A null caption falls back to a fixed English caption, and ShowAlertBox does the same
            // with its own caption.
            XtraMessageBox.Show(text, caption ?? "INFO", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void ShowAlertBox(string text, string caption, bool beep)
        {
            if (beep)
                SystemSounds.Exclamation.Play();
            XtraMessageBox.Show(text, caption ?? "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Returns true and writes the edited text into value only when OK closes the dialog. On
        /// Cancel, Escape or closing the window, value keeps what it had. The layout uses fixed
        /// pixel positions, with the buttons placed under the text box, so the dialog's height
        /// follows the multiline setting.
        /// </summary>
        public static bool PromptInput(string prompt, string caption, bool password, ref string value, bool multiline, IWin32Window owner, Icon icon, string okText, string cancelText)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, Left = 10, Top = 10, Width = 360 };
                TextBox textBox = new TextBox { Text = value, Left = 10, Top = 35, Width = 360, UseSystemPasswordChar = password, Multiline = multiline };
                // A multiline box is 100 pixels high, while a single-line box keeps the height
                // TextBox gave it.
                textBox.Height = multiline ? 100 : textBox.Height;
                Button ok = new Button { Text = okText ?? "OK", DialogResult = DialogResult.OK, Left = 214, Top = textBox.Bottom + 10 };
                Button cancel = new Button { Text = cancelText ?? "Cancel", DialogResult = DialogResult.Cancel, Left = 295, Top = ok.Top };
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.Text = caption;
                form.ShowIcon = icon != null;
                form.Icon = icon ?? form.Icon;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                // In a multiline box Enter must insert a new line, so OK is not the accept button
                // there; Escape still cancels in both cases.
                form.AcceptButton = multiline ? null : ok;
                form.CancelButton = cancel;
                form.ClientSize = new Size(380, ok.Bottom + 10);

                if (form.ShowDialog(owner) != DialogResult.OK)
                    return false;
                value = textBox.Text;
                return true;
            }
        }

        public static void SaveFormPosition(Form form)
        {
            // Only a window whose place was restored, shown and not minimized, has a place to keep.
            if (!form.Visible || form.WindowState == FormWindowState.Minimized || !s_restoredForms.Contains(form))
                return;

            // For a maximized form Bounds covers the screen, so RestoreBounds, the rectangle of
            // the normal state, is kept instead, together with the state.
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            string file = getPositionFile(form);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // One line of five space-separated values, X Y Width Height State, for example 100 80
            // 640 480 Maximized. RestoreFormPosition reads them back in this order.
            File.WriteAllText(file, string.Join(" ", bounds.X, bounds.Y, bounds.Width, bounds.Height, form.WindowState));
        }

        public static void RestoreFormPosition(Form form)
        {
            string file = getPositionFile(form);
            if (File.Exists(file))
            {
                // A file with fewer than five values, or with values that do not parse, makes the
                // indexing, int.Parse or Enum.Parse below throw, and the exception is not caught
                // here.
                string[] values = File.ReadAllText(file).Split(' ');
                // Manual is needed so the form's StartPosition does not move the window again
                // after Bounds are set.
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new Rectangle(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]));
                form.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), values[4]);
            }

            // Add returns false for a form that is already registered, so the Disposed handler is
            // attached only once per form.
            if (s_restoredForms.Add(form))
                form.Disposed += (sender, e) => s_restoredForms.Remove(form);
        }

        private static string getPositionFile(Form form)
        {
            // The file is named after the form's type, so all instances of one form type share a
            // single saved place in a fixed subfolder of the user's roaming application data
            // folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belveza", form.GetType().FullName + ".position");
        }
    }
}
