/*
 * Lets the user change an object's public properties in a PropertyGrid shown in a modal dialog,
 * without touching the caller's object. Edit makes an XML-serialized copy and passes it to the
 * private constructor as the grid's selected object. It returns that same copy only when the
 * dialog closes with OK.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.UI.Forms
{
    /// <summary>
    /// Edits a copy of an object in a property grid, with OK and Cancel.
    /// </summary>
    public class FormObjectEdit : Form
    {
        /// <summary>
        /// The grid edits value in place, so this must receive the copy, never the caller's
        /// original.
        /// </summary>
        private FormObjectEdit(string caption, object value)
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // With RightToLeft flow the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = value, ToolbarVisible = false });
            // The grid is added before the bottom-docked panel. WinForms docks the last-added
            // control first, so the panel takes its strip at the bottom and the grid fills the
            // rest.
            Controls.Add(buttons);
            Text = caption;
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(420, 300);
        }

        /// <summary>
        /// Returns the edited copy of the value, or null when the edit is cancelled.
        /// </summary>
        public static T Edit<T>(IWin32Window owner, string caption, T value) where T : class
        {
            // The round trip through XmlSerializer is the deep copy. T therefore needs a public
            // parameterless constructor, and only members the serializer writes are copied; the
            // rest come back with the constructor's defaults.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            T copy = (T)serializer.Deserialize(new StringReader(writer.ToString()));
            using (FormObjectEdit form = new FormObjectEdit(caption, copy))
            {
                // Any other result, including Esc or the window's close box, gives null, and the
                // edits made to the copy are dropped.
                return form.ShowDialog(owner) == DialogResult.OK ? copy : null;
            }
        }
    }
}
