/*
 * Reads product and vendor details from Branding.xml in the program folder on the first
 * GetBranding call, and hands out that same object afterwards. GetVendorLogo loads the image file
 * named in VendorLogo, relative to the program folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// Names, web address, logo and features of the product, read from Branding.xml beside the program.
    /// </summary>
    public class Branding : XMLSerializableBase<Branding>
    {
        private static Branding s_branding = null;

        public string ProductName { get; set; }

        public string VendorName { get; set; }

        public string VendorURL { get; set; }

        public string VendorLogo { get; set; }

        [XmlArrayItem("Feature")]
        public List<FeatureList> Features { get; set; } = new List<FeatureList>();

        public static Branding GetBranding()
        {
            if (s_branding == null)
                s_branding = FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Branding.xml"));
            return s_branding;
        }

        public Bitmap GetVendorLogo()
        {
            // When no logo is configured, the result is null rather than a bitmap.
            if (string.IsNullOrEmpty(VendorLogo))
                return null;
            // Every call creates a new Bitmap, which the caller then owns.
            return new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VendorLogo));
        }
    }
}
