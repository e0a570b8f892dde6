/*
 * Holds a tree of link categories that XmlSerializer reads from an XML resource embedded in this
 * assembly, and finds a category by id anywhere in that tree.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Belveza.Forms
{
    /// <summary>
    /// A file of categorized links, such as the embedded DeveloperLinks.xml.
    /// </summary>
    [XmlRoot("Links")]
    public class LinkFile
    {
        [XmlElement("Category")]
        public List<LinkCategory> Categories { get; set; } = new List<LinkCategory>();

        public static LinkFile FromResource(string resourceName)
        {
            using (Stream stream = typeof(LinkFile).Assembly.GetManifestResourceStream(resourceName))
            {
                return (LinkFile)new XmlSerializer(typeof(LinkFile)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Searches depth first: a category is compared before its subcategories, and the first
        /// match in that order is returned, or null if none matches. Passing null for categories
        /// starts at the top-level Categories, and each recursive call passes one category's own
        /// list.
        /// </summary>
        public LinkCategory GetCategoryById(string id, IList<LinkCategory> categories)
        {
            foreach (LinkCategory category in categories ?? Categories)
            {
                LinkCategory found = category.Id == id ? category : GetCategoryById(id, category.Categories);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
