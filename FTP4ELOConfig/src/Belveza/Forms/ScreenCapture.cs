using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// A hotkey, Ctrl+Shift+P, that saves a picture of a form as a PNG file in the user's documents folder.
    /// The form's own key handling takes it (KeyPreview), as there is no system-wide hotkey API under Mono.
    /// </summary>
    public static class ScreenCapture
    {
        private const Keys HotKey = Keys.Control | Keys.Shift | Keys.P;

        public static void RegisterHotKey(Form form)
        {
            form.KeyPreview = true;
            form.KeyDown += (sender, e) =>
            {
                if (e.KeyData != HotKey)
                    return;

                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Screenshot_" + DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ".png");
                using (Bitmap bitmap = new Bitmap(form.Width, form.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                        graphics.CopyFromScreen(form.Location, Point.Empty, form.Size);
                    bitmap.Save(file, ImageFormat.Png);
                }
                e.Handled = true;
            };
        }
    }
}
