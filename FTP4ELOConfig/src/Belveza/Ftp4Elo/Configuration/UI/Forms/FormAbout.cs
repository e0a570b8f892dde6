/*
 * Builds a fixed-size About dialog from a Branding: the vendor logo, then product name, program
 * version, vendor name and web address on four lines, and one OK button that also answers Enter
 * and Escape.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI.Forms
{
    /// <summary>
    /// The About box: logo, product, version and vendor from the branding.
    /// </summary>
    public class FormAbout : Form
    {
        public FormAbout(Branding branding)
        {
            // A null branding falls back to the shared one read from Branding.xml.
            branding = branding ?? Branding.GetBranding();
            // When GetVendorLogo returns null, the picture box stays empty.
            PictureBox logo = new PictureBox { Image = branding.GetVendorLogo(), SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(10, 10, 360, 72) };
            Label info = new Label { Bounds = new Rectangle(10, 92, 360, 70) };
            // The version shown is this assembly's version, not one read from the branding.
            info.Text = string.Format("{0} Config\r\nVersion {1}\r\n{2}\r\n{3}", branding.ProductName, typeof(FormAbout).Assembly.GetName().Version, branding.VendorName, branding.VendorURL);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 295, Top = 170 };
            Controls.AddRange(new Control[] { logo, info, ok });
            Text = "About " + branding.ProductName;
            AcceptButton = CancelButton = ok;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(380, 205);
        }
    }
}
