using System;
using System.Collections;
using System.Data;

namespace Belveza.Forms
{
    /// <summary>
    /// A table of objects, each with a check and a caption. Placeholder until issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation.
    /// </summary>
    public class ObjectDataTable : DataTable
    {
        private const string Todo = "issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation";

        public ObjectDataTable(IEnumerable objects)
        {
            throw new NotImplementedException(Todo);
        }

        public void CheckAll()
        {
            throw new NotImplementedException(Todo);
        }

        public void PutCaptionCheck(object item, string caption, bool isChecked)
        {
            throw new NotImplementedException(Todo);
        }

        public object[] GetCheckedObjects()
        {
            throw new NotImplementedException(Todo);
        }
    }
}
