// Stand-in for the EWS managed API, written from the calls of Belveza.Runtime.Wrappers.ExchangeWS:
// folders (directories of the local mail store), folder ids, property sets and property definitions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public class FolderId
    {
        internal WellKnownFolderName? Name;
        internal Mailbox Box;
        public FolderId(WellKnownFolderName folderName) { Name = folderName; }
        public FolderId(WellKnownFolderName folderName, Mailbox mailbox) : this(folderName) { Box = mailbox; }
        internal FolderId(string uniqueId) { UniqueId = uniqueId; }

        // The folder's path in the store: <smtp address>/<folder>/...
        public string UniqueId { get; }

        internal static string DirName(WellKnownFolderName n) =>
            n == WellKnownFolderName.SentItems ? "Sent Items" : n == WellKnownFolderName.DeletedItems ? "Deleted Items" : n.ToString();
    }

    public class FolderView
    {
        internal int Size;
        public FolderView(int pageSize) { Size = pageSize; }
    }

    public class FindFoldersResults : List<Folder> { }

    public class Folder
    {
        readonly ExchangeService s;
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        public Folder(ExchangeService service) { s = service; }
        public FolderId Id { get; internal set; }
        public string DisplayName { get; set; }

        public void Save(FolderId parentFolderId)
        {
            string p = Path.Combine(s.PathOf(parentFolderId), DisplayName);
            if (Directory.Exists(p)) throw new InvalidOperationException("A folder with the specified name already exists.");
            Directory.CreateDirectory(p);
            Id = s.IdOf(p);
        }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name) =>
            Bind(service, new FolderId(name), new PropertySet(BasePropertySet.FirstClassProperties));

        // Of the extended properties, a folder has its path (0x66B5), as \Folder\Subfolder.
        public static Folder Bind(ExchangeService service, FolderId id, PropertySet propertySet)
        {
            string p = service.PathOf(id);
            Folder f = new Folder(service) { Id = service.IdOf(p), DisplayName = Path.GetFileName(p) };
            string u = f.Id.UniqueId;
            foreach (ExtendedPropertyDefinition d in propertySet.Props.OfType<ExtendedPropertyDefinition>().Where(d => d.Tag == 0x66B5))
                f.props[d.Tag] = "\\" + u.Substring(u.IndexOf('/') + 1).Replace('/', '\\');
            return f;
        }

        public bool TryGetProperty(ExtendedPropertyDefinition propertyDefinition, out object value) => props.TryGetValue(propertyDefinition.Tag, out value);
    }

    public class PropertySet
    {
        internal List<PropertyDefinitionBase> Props = new List<PropertyDefinitionBase>();
        /// <summary>
        /// The base property set is dropped in this stub, so Props holds only the added
        /// definitions; the EWS PropertySet keeps it as its BasePropertySet.
        /// </summary>
        public PropertySet(BasePropertySet basePropertySet) { }
        public PropertySet(params PropertyDefinitionBase[] additionalProperties) { Props.AddRange(additionalProperties); }
        public void Add(PropertyDefinitionBase property) => Props.Add(property);
    }

    public class PropertyDefinitionBase
    {
        internal string Name;
        internal PropertyDefinitionBase(string name) { Name = name; }
    }

    public class ExtendedPropertyDefinition : PropertyDefinitionBase
    {
        internal int Tag;
        internal MapiPropertyType Type;
        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType) : base("0x" + tag.ToString("X4")) { Tag = tag; Type = mapiType; }
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinitionBase MimeContent = new PropertyDefinitionBase("MimeContent"),
            HasAttachments = new PropertyDefinitionBase("HasAttachments"), Subject = new PropertyDefinitionBase("Subject");
    }

    public static class EmailMessageSchema
    {
        public static readonly PropertyDefinitionBase IsRead = new PropertyDefinitionBase("IsRead"), From = new PropertyDefinitionBase("From");
    }

    public class AlternateId
    {
        internal string UniqueId;
        /// <summary>
        /// The id format is ignored and not stored in this stub, unlike EWS, whose AlternateId
        /// keeps it in its Format property.
        /// </summary>
        public AlternateId(IdFormat format, string id, string mailbox) { UniqueId = id; Mailbox = new Mailbox(mailbox); }
        public Mailbox Mailbox { get; }
    }
}
