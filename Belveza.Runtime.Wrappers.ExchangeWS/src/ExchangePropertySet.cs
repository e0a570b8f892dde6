using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;

namespace Belveza.Runtime.Wrappers.ExchangeWS
{
    /// <summary>
    /// Property sets and extended property definitions that ExchangeWebClient2 uses.
    /// </summary>
    public static class ExchangePropertySet
    {
        /// <summary>
        /// The properties GetSpecialFolder binds a folder with
        /// </summary>
        public static readonly PropertySet DefaultFolder = new PropertySet(BasePropertySet.FirstClassProperties);

        /// <summary>
        /// Extended property definitions by name, for the exists and not-exists filters of BuildSearchFilter
        /// </summary>
        public static readonly DefinitionsByName ExtendedProperties = new DefinitionsByName
        {
            { "FlagStatus", new ExtendedPropertyDefinition(0x1090, MapiPropertyType.Integer) },
            { "MessageFlags", new ExtendedPropertyDefinition(0x0E07, MapiPropertyType.Integer) },
            { "LastModificationTime", new ExtendedPropertyDefinition(0x3008, MapiPropertyType.SystemTime) },
            { "FolderPath", new ExtendedPropertyDefinition(0x66B5, MapiPropertyType.String) }
        };

        public class DefinitionsByName : Dictionary<string, ExtendedPropertyDefinition>
        {
            public DefinitionsByName() : base(StringComparer.OrdinalIgnoreCase)
            {
            }

            /// <summary>
            /// The definition of that name, null for a name it doesn't know
            /// </summary>
            public new ExtendedPropertyDefinition this[string name]
            {
                get
                {
                    ExtendedPropertyDefinition definition;
                    return TryGetValue(name, out definition) ? definition : null;
                }
            }
        }
    }
}
