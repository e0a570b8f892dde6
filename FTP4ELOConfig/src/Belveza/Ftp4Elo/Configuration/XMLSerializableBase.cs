using System.IO;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Base of the classes that are read from and written to an XML file by XmlSerializer.
    /// </summary>
    public abstract class XMLSerializableBase<T> where T : XMLSerializableBase<T>
    {
        public static T FromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public void Save(string fileName)
        {
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, this);
            }
        }
    }
}
