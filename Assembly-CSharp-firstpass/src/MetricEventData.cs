/*
 * Holds one analytics event: a name, up to three type tags, an integer value and optional extra
 * key/value data, in a form XmlSerializer can write to disk. Every string is cut to
 * Metrics.EVENT_TYPE_STRING_MAX_LENGTH characters when assigned, and int.MaxValue means that no
 * value was given. Metrics reads these fields to build the parameters it sends and the combined
 * event name. It uses CompareTo to find an already stored event with the same name and tags, so
 * repeated events can be counted together in the aggregate buffer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("metricEventData")]
public class MetricEventData : System.IComparable
{
    /// <summary>
    /// Each shorter constructor chains to the six-argument one, filling omitted tags with
    /// string.Empty and the value with int.MaxValue. Metrics treats int.MaxValue as "no value" and
    /// then leaves out the "v" and "Value" parameters.
    /// </summary>
    public MetricEventData(string event_name)
        : this(event_name, string.Empty, string.Empty, string.Empty, int.MaxValue, null)
    { }
    public MetricEventData(string event_name, Dictionary<string, string> additional_data)
        : this(event_name, string.Empty, string.Empty, string.Empty, int.MaxValue, additional_data)
    { }
    public MetricEventData(string event_name, int event_value)
        : this(event_name, string.Empty, string.Empty, string.Empty, event_value, null)
    { }
    public MetricEventData(string event_name, int event_value, Dictionary<string, string> additional_data)
        : this(event_name, string.Empty, string.Empty, string.Empty, event_value, additional_data)
    { }
    public MetricEventData(string event_name, string primary_type)
        : this(event_name, primary_type, string.Empty, string.Empty, int.MaxValue, null)
    { }
    public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data)
        : this(event_name, primary_type, string.Empty, string.Empty, int.MaxValue, additional_data)
    { }
    public MetricEventData(string event_name, string primary_type, int event_value)
        : this(event_name, primary_type, string.Empty, string.Empty, event_value, null)
    { }
    public MetricEventData(string event_name, string primary_type, int event_value, Dictionary<string, string> additional_data)
        : this(event_name, primary_type, string.Empty, string.Empty, event_value, additional_data)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type)
        : this(event_name, primary_type, secondary_type, string.Empty, int.MaxValue, null)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data)
        : this(event_name, primary_type, secondary_type, string.Empty, int.MaxValue, additional_data)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type, int event_value)
        : this(event_name, primary_type, secondary_type, string.Empty, event_value, null)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type, int event_value, Dictionary<string, string> additional_data)
        : this(event_name, primary_type, secondary_type, string.Empty, event_value, additional_data)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type)
        : this(event_name, primary_type, secondary_type, tertiary_type, int.MaxValue, null)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> additional_data)
        : this(event_name, primary_type, secondary_type, tertiary_type, int.MaxValue, additional_data)
    { }
    public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, int event_value)
        : this(event_name, primary_type, secondary_type, tertiary_type, event_value, null)
    { }
    /// <summary>
    /// Assigning through the properties, not the fields, makes sure every string is truncated. A
    /// null additional_data takes the setter's clear path, so no null dictionary is stored.
    /// </summary>
    public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, int event_value, Dictionary<string, string> additional_data)
    {
        EventName = event_name;
        PrimaryType = primary_type;
        SecondaryType = secondary_type;
        TertiaryType = tertiary_type;
        Value = event_value;
        AdditionalData = additional_data;
    }
    /// <summary>
    /// XmlSerializer needs a parameterless constructor to rebuild entries of the saved aggregate
    /// buffer; the field initializers supply the empty defaults.
    /// </summary>
    public MetricEventData()
    { }

    public string EventName 
    {
        get { return m_event_name; }
        set { m_event_name = format_string(value); }
    }
    public string PrimaryType 
    {
        get { return m_primary_type; }
        set { m_primary_type = format_string(value); }
    }
    public string SecondaryType
    {
        get { return m_secondary_type; }
        set { m_secondary_type = format_string(value); }
    }
    public string TertiaryType
    {
        get { return m_tertiary_type; }
        set { m_tertiary_type = format_string(value); }
    }
    public int Value
    {
        get { return m_value; }
        set { m_value = value; }
    }
    /// <summary>
    /// Excluded from XML because a plain Dictionary cannot be XML-serialized. The saved buffer
    /// therefore keeps only the names, tags and value, not the extra data.
    /// </summary>
    [XmlIgnore]
    public Dictionary<string, string> AdditionalData 
    {
        get { return m_additional_data; }
        // Null never replaces the stored dictionary; it empties it instead. Since the field starts
        // non-null and the other branch always builds a new instance, the getter never returns
        // null. An empty result just means there is no extra data.
        set 
        {
            if (value != null)
            {
                m_additional_data = new SerializableDictionary<string, string>(value);
            }
            else
            {
                m_additional_data.Clear();
            }
        }
    }

    /// <summary>
    /// Keeps only the first 32 characters: a 40-character name becomes its first 32 characters,
    /// while a name of 32 or fewer characters is returned unchanged.
    /// </summary>
    string format_string(string str_value)
    {
        // 32 chars is the limit per type string and event name
        // truncate string if necessary
        if (str_value != string.Empty && str_value.Length > Metrics.EVENT_TYPE_STRING_MAX_LENGTH)
        {
            return str_value.Substring(0, Metrics.EVENT_TYPE_STRING_MAX_LENGTH);
        }
        else
        {
            return str_value;
        }
    }
    /// <summary>
    /// Gives 0 only when the event name and all three tags match exactly; Value and AdditionalData
    /// are ignored. Any mismatch gives -1, so the result works only as an equality test.
    /// Metrics.track_aggregate_event uses it that way to find the buffered entry that matches an
    /// incoming event.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
        {
            return 1;
        }
        MetricEventData e = obj as MetricEventData;
        if (e == null)
        {
            return 1;
        }
        // compare event names, primary, secondary, and tertiary types
        // if they are equal, return 0, otherwise, return -1
        if (m_event_name.CompareTo(e.m_event_name) == 0 && 
            m_primary_type.CompareTo(e.m_primary_type) == 0 && 
            m_secondary_type.CompareTo(e.m_secondary_type) == 0 &&
            m_tertiary_type.CompareTo(e.m_tertiary_type) == 0)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
    public override string ToString()
    {
        return "Name: " + m_event_name + "\n" +
                "Primary Type: " + m_primary_type + "\n" +
                "Secondary Type: " + m_secondary_type + "\n" +
                "Tertiary Type: " + m_tertiary_type + "\n" +
                "Value: " + m_value.ToString() + "\n";
    }

    private string m_event_name = string.Empty;
    private string m_primary_type = string.Empty;
    private string m_secondary_type = string.Empty;
    private string m_tertiary_type = string.Empty;
    /// <summary>
    /// The int.MaxValue sentinel means "no value". The Metrics builders check for it before adding
    /// a value parameter.
    /// </summary>
    private int m_value = int.MaxValue;
    private SerializableDictionary<string, string> m_additional_data = new SerializableDictionary<string, string>();
}
