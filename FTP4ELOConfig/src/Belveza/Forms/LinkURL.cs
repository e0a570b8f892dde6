using System.Xml.Serialization;

namespace Belveza.Forms
{
    /// <summary>
    /// A link of a LinkFile: a web page or a file to download.
    /// </summary>
    public class LinkURL
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Web { get; set; }

        [XmlAttribute]
        public string File { get; set; }

        public bool HasWeb
        {
            get { return !string.IsNullOrEmpty(Web); }
        }

        public bool HasFile
        {
            get { return !string.IsNullOrEmpty(File); }
        }
    }
}
