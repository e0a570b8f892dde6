// Stand-in for the outside OutlookDataObject (the files of a mail on the clipboard), compiled into FTP4ELOConfig.
// It reads the two clipboard formats Outlook puts there: "FileGroupDescriptorW", a FILEGROUPDESCRIPTORW record in a
// MemoryStream (a count, then one 592-byte FILEDESCRIPTORW per file with its UTF-16 name at offset 72), given as the
// names; and "FileContents", the files' contents in the same order, held here as a MemoryStream[].
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace iwantedue.Windows.Forms
{
    public class OutlookDataObject
    {
        private readonly IDataObject m_data;

        public OutlookDataObject(IDataObject data)
        {
            m_data = data;
        }

        public object GetData(string format)
        {
            object data = m_data.GetData(format);
            MemoryStream descriptor = data as MemoryStream;
            if (format != "FileGroupDescriptorW" || descriptor == null)
                return data;

            byte[] bytes = descriptor.ToArray();
            string[] names = new string[System.BitConverter.ToInt32(bytes, 0)];
            for (int index = 0; index < names.Length; index++)
                names[index] = Encoding.Unicode.GetString(bytes, 4 + index * 592 + 72, 520).Split('\0')[0];
            return names;
        }
    }
}
