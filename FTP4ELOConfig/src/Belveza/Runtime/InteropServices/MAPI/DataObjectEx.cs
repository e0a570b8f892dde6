using iwantedue.Windows.Forms;
using System.Windows.Forms;

namespace Belveza.Runtime.InteropServices.MAPI
{
    /// <summary>
    /// The clipboard's data as Outlook puts it there (the files of a mail), read through OutlookDataObject.
    /// </summary>
    public class DataObjectEx
    {
        private readonly IDataObject m_data;

        public DataObjectEx(IDataObject data)
        {
            m_data = data;
        }

        public static implicit operator OutlookDataObject(DataObjectEx dataObject)
        {
            return new OutlookDataObject(dataObject.m_data);
        }
    }
}
