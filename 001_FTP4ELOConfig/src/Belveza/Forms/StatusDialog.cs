using System;
using System.Collections;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A dialog that runs actions, such as downloads, with their progress. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public class StatusDialog : Form
    {
        public IList Actions
        {
            get { throw new NotImplementedException("issue 7: FTP4ELOConfig: support tool, update check and JDK download"); }
        }

        public static StatusDialog CreateFileDownloadDialog(string[] urls)
        {
            throw new NotImplementedException("issue 7: FTP4ELOConfig: support tool, update check and JDK download");
        }
    }
}
