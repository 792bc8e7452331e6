/*
 * Writes JSON text from the library's collections, also as extension methods: a Hashtable or
 * another dictionary becomes an object (keys as text), a list an array, numbers and bools their
 * JSON form, null null, and anything else the text of ToString. hash_table_from_json reads an
 * object back through JSONUtility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public static class MiniJsonExtensions
{
    public static string to_json(this Hashtable obj)
    {
        return serialize(obj);
    }

    /// <summary>
    /// A string dictionary takes the same IDictionary path as a Hashtable, so every value is
    /// written as a JSON string.
    /// </summary>
    public static string to_json(this Dictionary<string, string> obj)
    {
        return serialize(obj);
    }

    /// <returns>The table, or null when the text is not a JSON object.</returns>
    public static Hashtable hash_table_from_json(string json)
    {
        return JSONUtility.decode_json(json) as Hashtable;
    }

    /// <summary>
    /// Builds the whole text in one StringBuilder, which serialize_value appends to as it recurses
    /// through nested dictionaries and lists.
    /// </summary>
    private static string serialize(object value)
    {
        StringBuilder builder = new StringBuilder();
        serialize_value(value, builder);
        return builder.ToString();
    }

    /// <summary>
    /// The type checks run in order, so null is handled first and any dictionary is written as an
    /// object before the list check is reached. Types with no branch of their own, such as char or
    /// an enum, are written as the JSON string of their ToString.
    /// </summary>
    private static void serialize_value(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
        }
        else if (value is string)
        {
            serialize_string((string)value, builder);
        }
        else if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            bool first = true;
            builder.Append('{');
            // Keys of any type become strings through ToString, so an int key 5 is written as "5".
            // Entries come in the dictionary's own enumeration order.
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                // The flag puts a comma before every entry but the first, so an empty dictionary
                // gives {} and an empty list gives [].
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                serialize_string(entry.Key.ToString(), builder);
                builder.Append(':');
                serialize_value(entry.Value, builder);
            }
            builder.Append('}');
        }
        else if (value is IList)
        {
            bool first = true;
            builder.Append('[');
            foreach (object item in (IList)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                serialize_value(item, builder);
            }
            builder.Append(']');
        }
        else if (value is float || value is double)
        {
            double number = Convert.ToDouble(value);
            // JSON has no NaN or infinity.
            if (double.IsNaN(number) || double.IsInfinity(number))
            {
                builder.Append("null");
            }
            else
            {
                // "R" gives text that parses back to the same value, and the invariant culture
                // keeps the decimal point a '.', so 0.5 is written 0.5 in any locale.
                builder.Append(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
            }
        }
        else if (value is sbyte || value is byte || value is short || value is ushort || value is int ||
                 value is uint || value is long || value is ulong || value is decimal)
        {
            // Integers and decimals are written in the invariant culture, so no locale-specific
            // group or decimal separators appear.
            builder.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
        }
        else
        {
            serialize_string(value.ToString(), builder);
        }
    }

    private static void serialize_string(string text, StringBuilder builder)
    {
        builder.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }
}
