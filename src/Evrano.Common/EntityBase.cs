/*
 * Deserializes an XML string into T with XmlSerializer; malformed XML or an unexpected root
 * element throws InvalidOperationException.
 */
using System.IO;
using System.Xml.Serialization;

namespace Evrano.Common.Data
{
    public class EntityBase<T>
    {
        public static T Deserialize(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T) new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
