/*
 * Deep-copies an object by serializing it to XML text and deserializing that text into a new
 * instance of T, so only what XmlSerializer writes for T is copied.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace Welretix
{
    class HelperFunctions
    {
        public static T DeepClone<T>(T obj)
        {
            //Really Pure Deep Copy
            XmlSerializer xs = new XmlSerializer(typeof(T));
            StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.UTF8);
            xs.Serialize(writer, obj);
            return (T)xs.Deserialize(new StringReader(writer.ToString()));
        }
    }
}
