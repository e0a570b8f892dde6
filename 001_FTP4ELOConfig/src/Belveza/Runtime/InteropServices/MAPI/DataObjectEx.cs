using iwantedue.Windows.Forms;
using System;
using System.Windows.Forms;

namespace Belveza.Runtime.InteropServices.MAPI
{
    /// <summary>
    /// The clipboard's data as Outlook puts it there. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
    /// </summary>
    public class DataObjectEx
    {
        public DataObjectEx(IDataObject data)
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }

        public static implicit operator OutlookDataObject(DataObjectEx dataObject)
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }
    }
}
