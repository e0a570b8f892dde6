using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI.Controls
{
    /// <summary>
    /// The server's service with its status, Start and Stop. Placeholder until issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete.
    /// </summary>
    public class ServiceControllerControl : UserControl
    {
    }
}
