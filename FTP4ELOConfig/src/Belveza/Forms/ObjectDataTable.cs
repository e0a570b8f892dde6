using System.Collections;
using System.Data;
using System.Linq;

namespace Belveza.Forms
{
    /// <summary>
    /// A table of objects, a row each with its check (column "Checked"), its caption (column "Caption", at first its ToString) and the object (column "Object").
    /// </summary>
    public class ObjectDataTable : DataTable
    {
        public ObjectDataTable(IEnumerable objects)
        {
            Columns.Add("Checked", typeof(bool));
            Columns.Add("Caption", typeof(string));
            Columns.Add("Object", typeof(object));
            foreach (object item in objects)
                Rows.Add(false, item?.ToString(), item);
        }

        public void CheckAll()
        {
            foreach (DataRow row in Rows)
                row["Checked"] = true;
        }

        public void PutCaptionCheck(object item, string caption, bool isChecked)
        {
            foreach (DataRow row in Rows.Cast<DataRow>().Where(r => r["Object"] == item))
            {
                row["Caption"] = caption;
                row["Checked"] = isChecked;
            }
        }

        public object[] GetCheckedObjects()
        {
            return Rows.Cast<DataRow>().Where(r => (bool)r["Checked"]).Select(r => r["Object"]).ToArray();
        }
    }
}
