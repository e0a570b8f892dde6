using System.Data;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog that offers options with a prompt.
    /// </summary>
    public class OptionDialog : Form
    {
        public string PromptText { get; set; }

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
