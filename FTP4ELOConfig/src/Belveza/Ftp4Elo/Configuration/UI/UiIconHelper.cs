/*
 * Makes sure lists and bar items always have an image by supplying blank ones. A missing ImageList
 * key gets an empty bitmap of the list's image size, and a bar item without an image gets an empty
 * 16x16 bitmap. LoadBitmap reads an embedded icon by name.
 */
using DevExpress.XtraBars;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// The program's icons. The icons are blank placeholders: embedded ones under src/Resources/Icons,
    /// the others drawn empty.
    /// </summary>
    public static class UiIconHelper
    {
        /// <summary>
        /// The keys EnsureTreeIcons guarantees, so tree nodes can refer to them by key.
        /// </summary>
        private static readonly string[] TreeIconKeys = { "importdir", "service", "jsonconfig" };

        public static void EnsureTreeIcons(ImageList imageList)
        {
            foreach (string key in TreeIconKeys)
                EnsureImageIndex(imageList, key);
        }

        public static void ApplyCommonActionIcons(BarItem[] items)
        {
            foreach (BarItem item in items)
            {
                if (item.ImageOptions.Image == null)
                    item.ImageOptions.Image = new Bitmap(16, 16);
            }
        }

        /// <summary>
        /// Adds only when the key is missing, so repeated calls keep one image per key and return
        /// the existing index.
        /// </summary>
        public static int EnsureImageIndex(ImageList imageList, string key)
        {
            if (!imageList.Images.ContainsKey(key))
                imageList.Images.Add(key, new Bitmap(imageList.ImageSize.Width, imageList.ImageSize.Height));
            return imageList.Images.IndexOfKey(key);
        }

        public static Bitmap LoadBitmap(string iconName)
        {
            // The resource name is "Icons." followed by iconName as given. A name with no such
            // resource gives a null stream, and so null is returned rather than an exception.
            using (Stream stream = typeof(UiIconHelper).Assembly.GetManifestResourceStream("Icons." + iconName))
            {
                return stream == null ? null : new Icon(stream).ToBitmap();
            }
        }
    }
}
