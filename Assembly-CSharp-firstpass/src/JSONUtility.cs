/*
 * Reads JSON text into the plain collections the library works with: an object becomes a
 * Hashtable, an array an ArrayList, a number a double, and strings, true/false and null become
 * string, bool and null. Text that is not JSON gives null. The framework's JSON reader does the
 * parsing.
 */
using System;
using System.Collections;
using System.Text.Json;

public class JSONUtility
{
    private static readonly JsonDocumentOptions OPTIONS = new JsonDocumentOptions
    {
        AllowTrailingCommas = true,
        CommentHandling = JsonCommentHandling.Skip
    };

    public static object decode_json(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        try
        {
            using (JsonDocument document = JsonDocument.Parse(json, OPTIONS))
            {
                return to_value(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object to_value(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    // A repeated key keeps its last value.
                    table[property.Name] = to_value(property.Value);
                }
                return table;

            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(to_value(item));
                }
                return list;

            case JsonValueKind.Number:
                return element.GetDouble();

            case JsonValueKind.String:
                return element.GetString();

            case JsonValueKind.True:
                return true;

            case JsonValueKind.False:
                return false;

            default:
                return null;
        }
    }
}
