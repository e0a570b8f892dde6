using System;
using System.Data;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog that offers options with a prompt. Placeholder until issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation.
    /// </summary>
    public class OptionDialog : Form
    {
        public string PromptText { get; set; }

        public static CheckButtonDialog CreateCheckButtonDialog(string title, string prompt, DataTable options)
        {
            throw new NotImplementedException("issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation");
        }
    }
}
