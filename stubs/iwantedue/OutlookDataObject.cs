// Stand-in for the outside OutlookDataObject (the files of a mail on the clipboard), compiled into FTP4ELOConfig.
// Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
using System;

namespace iwantedue.Windows.Forms
{
    public class OutlookDataObject
    {
        public object GetData(string format)
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }
    }
}
