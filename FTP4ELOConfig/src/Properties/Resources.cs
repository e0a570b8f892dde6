/*
 * Gives typed access to images stored in the assembly's FTP4ELOConfig.Properties.Resources
 * resources through one shared ResourceManager. Bitmaps are returned as stored, while each SVG
 * property builds a new SvgImage from the stored bytes on every read.
 */
using DevExpress.Utils.Svg;
using System.Drawing;
using System.Resources;

namespace FTP4ELOConfig.Properties
{
    /// <summary>
    /// The program's images (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Creating the manager does not check the resources; a missing resource set fails only
        /// when a property is first read.
        /// </summary>
        private static readonly ResourceManager s_resourceManager = new ResourceManager("FTP4ELOConfig.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap quanenia_blue
        {
            // A key with no entry in the resources gives null, which the cast passes through.
            get { return (Bitmap)s_resourceManager.GetObject("quanenia_blue"); }
        }

        internal static Bitmap ftp4elo21
        {
            get { return (Bitmap)s_resourceManager.GetObject("ftp4elo21"); }
        }

        internal static SvgImage powershell_types_svgrepo_com
        {
            // Every read creates a new SvgImage from the raw bytes, so two reads never return the
            // same object.
            get { return new SvgImage((byte[])s_resourceManager.GetObject("powershell_types_svgrepo_com")); }
        }

        internal static SvgImage Papirus_Team_Papirus_Apps_Eclipse
        {
            get { return new SvgImage((byte[])s_resourceManager.GetObject("Papirus_Team_Papirus_Apps_Eclipse")); }
        }
    }
}
