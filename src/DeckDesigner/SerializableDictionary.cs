/*
 * Lets a Dictionary take part in XmlSerializer output through IXmlSerializable. WriteXml writes,
 * inside the element the serializer opens, one item element per pair. Each item holds key and
 * value elements, and each of those contains the output of a separate XmlSerializer for K or V.
 * ReadXml consumes the same shape and Adds each pair.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DeckDesigner
{
    /// <summary>
    /// A dictionary that XmlSerializer can write and read: one item element a pair, holding a key
    /// and a value element.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<K, V> : Dictionary<K, V>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        /// <summary>
        /// Copies the entries of other. This Dictionary constructor takes the default equality
        /// comparer, not the comparer of other.
        /// </summary>
        public SerializableDictionary(SerializableDictionary<K, V> other) : base(other)
        {
        }

        public System.Xml.Schema.XmlSchema GetSchema() { return null; }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(K));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(V));

            // IsEmptyElement has to be read before Read moves past the start tag. An empty
            // dictionary element has no end tag, so the method returns without calling
            // ReadEndElement.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            reader.MoveToContent();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                // Deserialize reads the element the key type writes for itself, nested inside the
                // key element.
                K key = (K)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                V value = (V)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();

                // A key that appears twice in the XML makes Add throw ArgumentException.
                this.Add(key, value);

                reader.MoveToContent();
            }
            // Consumes the wrapping end tag so the caller's reader is left after this dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(K));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(V));

            foreach (K key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, this[key]);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
