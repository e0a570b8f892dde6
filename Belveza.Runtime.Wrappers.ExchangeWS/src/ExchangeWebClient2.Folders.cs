using Microsoft.Exchange.WebServices.Data;

namespace Belveza.Runtime.Wrappers.ExchangeWS
{
    public partial class ExchangeWebClient2
    {
        /// <summary>
        /// Creates, under the well-known folder parentFolder of the mailbox (the shared one if set),
        /// a folder named after the well-known folder name, unless it exists
        /// </summary>
        /// <param name="parentFolder"></param>
        /// <param name="folder"></param>
        public void CreateFolder(WellKnownFolderName parentFolder, WellKnownFolderName folder)
        {
            ResolveFolder(parentFolder + "/" + folder, null, true);
        }
    }
}
