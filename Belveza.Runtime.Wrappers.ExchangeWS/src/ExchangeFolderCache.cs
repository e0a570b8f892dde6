using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;

namespace Belveza.Runtime.Wrappers.ExchangeWS
{
    /// <summary>
    /// Folder path (as ResolveFolder takes it, case-insensitive) to FolderId, one cache per mailbox.
    /// </summary>
    public class ExchangeFolderCache : Dictionary<string, FolderId>
    {
        public ExchangeFolderCache() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
