using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belveza.Forms
{
    /// <summary>
    /// A category of a LinkFile with its links and nested categories.
    /// </summary>
    public class LinkCategory
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Category")]
        public List<LinkCategory> Categories { get; set; } = new List<LinkCategory>();

        [XmlElement("Link")]
        public List<LinkURL> Urls { get; set; } = new List<LinkURL>();
    }
}
