// PdfLib: the template maker's own PDF library, not served, so written here for TeltaVel.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PdfLib
{
    /// <summary>
    /// A dictionary that XmlSerializer can write and read: one item element per entry, holding
    /// its key and value.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader)
        {
            var keys = new XmlSerializer(typeof(TKey));
            var values = new XmlSerializer(typeof(TValue));
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
                return;
            // MoveToContent skips whitespace, and the wrapper's end tag ends the loop.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                var key = (TKey)keys.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                var value = (TValue)values.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // A key repeated in the XML makes Add throw.
                Add(key, value);
            }
            // Consumes the wrapper's end tag so the caller reads on after the dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keys = new XmlSerializer(typeof(TKey));
            var values = new XmlSerializer(typeof(TValue));
            // XmlSerializer has already opened the wrapper element. Each entry becomes item, key
            // and value, with the inner serializers writing their own root elements, which
            // ReadXml's Deserialize calls expect.
            foreach (var kv in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keys.Serialize(writer, kv.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                values.Serialize(writer, kv.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
