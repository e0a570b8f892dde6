using System;
using System.Collections;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog with a check box per option and OK/Cancel. Placeholder until issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation.
    /// </summary>
    public class CheckButtonDialog : OptionDialog
    {
        private const string Todo = "issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation";

        public CheckButtonDialog()
        {
            throw new NotImplementedException(Todo);
        }

        public IList SelectedValues
        {
            get { throw new NotImplementedException(Todo); }
        }

        public void SetOptions(string[] options)
        {
            throw new NotImplementedException(Todo);
        }
    }
}
