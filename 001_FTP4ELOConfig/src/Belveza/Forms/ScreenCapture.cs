using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A hotkey that saves a picture of a form. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture);
    /// FormMain's constructor calls RegisterHotKey, so it does nothing until then.
    /// </summary>
    public static class ScreenCapture
    {
        public static void RegisterHotKey(Form form)
        {
        }
    }
}
