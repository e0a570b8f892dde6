using System;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog with a radio button per row of its data source and OK/Cancel. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public class RadioButtonDialog : OptionDialog
    {
        private const string Todo = "issue 7: FTP4ELOConfig: support tool, update check and JDK download";

        public RadioButtonDialog()
        {
            throw new NotImplementedException(Todo);
        }

        public string ValueMember { get; set; }

        public string DisplayMember { get; set; }

        public object DataSource { get; set; }

        public int SelectedOptionIndex
        {
            get { throw new NotImplementedException(Todo); }
        }

        public object SelectedOptionRow
        {
            get { throw new NotImplementedException(Todo); }
        }
    }
}
