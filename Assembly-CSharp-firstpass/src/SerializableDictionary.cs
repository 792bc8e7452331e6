/*
 * A Dictionary that XmlSerializer can write and read. XmlSerializer refuses plain dictionaries, so
 * this one writes itself: one <item> per entry, holding a <key> and a <value> element, each
 * written by an XmlSerializer for its own type.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    private const string ITEM_ELEMENT = "item";
    private const string KEY_ELEMENT = "key";
    private const string VALUE_ELEMENT = "value";

    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
        : base(dictionary)
    {
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Reads the format that WriteXml writes. An empty element such as &lt;dictionary/&gt; has no
    /// end tag, so only its start is read. Existing entries are never cleared. Each entry is
    /// assigned through the indexer, so a repeated key keeps its last value instead of throwing.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        XmlSerializer key_serializer = new XmlSerializer(typeof(TKey));
        XmlSerializer value_serializer = new XmlSerializer(typeof(TValue));

        bool was_empty = reader.IsEmptyElement;
        reader.ReadStartElement();
        if (was_empty)
        {
            return;
        }

        reader.MoveToContent();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.ReadStartElement(ITEM_ELEMENT);

            reader.ReadStartElement(KEY_ELEMENT);
            TKey key = (TKey)key_serializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement(VALUE_ELEMENT);
            TValue value = (TValue)value_serializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadEndElement();
            this[key] = value;
            reader.MoveToContent();
        }
        // Consumes the closing tag, so the reader ends just past this element, where the caller
        // expects it to be.
        reader.ReadEndElement();
    }

    /// <summary>
    /// The caller has already opened the root element, so only the &lt;item&gt; elements are
    /// written here. Each key and value is wrapped in its own element and written by an
    /// XmlSerializer for its declared type.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer key_serializer = new XmlSerializer(typeof(TKey));
        XmlSerializer value_serializer = new XmlSerializer(typeof(TValue));

        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            writer.WriteStartElement(ITEM_ELEMENT);

            writer.WriteStartElement(KEY_ELEMENT);
            key_serializer.Serialize(writer, pair.Key);
            writer.WriteEndElement();

            writer.WriteStartElement(VALUE_ELEMENT);
            value_serializer.Serialize(writer, pair.Value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
