using System;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI.Controls
{
    /// <summary>
    /// A list of objects. Placeholder until issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete.
    /// </summary>
    public class ListControl : UserControl
    {
        public void CloseEditor()
        {
            throw new NotImplementedException("issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete");
        }
    }
}
