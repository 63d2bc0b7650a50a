/*
 * Converts between JSON text and plain .NET values with System.Text.Json. Parse builds a tree of
 * Dictionary<string, object>, List<object>, string, long or double, bool and null, and returns
 * null when the text is null or malformed. FromJson only casts that tree. ToJson serializes any
 * object with enums written as their names, and with HTML-sensitive and most non-ASCII characters
 * left unescaped.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SelleDor.Unity
{
    public static class JSON
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            Converters = { new JsonStringEnumConverter() },
        };

        public static T FromJson<T>(string json)
        {
            // T must match the tree exactly. A JSON number comes back as a boxed long or double,
            // so FromJson<int> throws InvalidCastException, and a JSON object must be read as
            // Dictionary<string, object>.
            return (T)Parse(json);
        }

        public static object Parse(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToValue(document.RootElement);
                }
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is InvalidOperationException)
            {
                return null;
            }
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, options);
        }

        private static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // The indexer is used rather than Add, so a repeated property name
                        // overwrites the earlier value instead of throwing, and the last
                        // occurrence wins.
                        dictionary[property.Name] = ToValue(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToValue(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    // A whole number that fits in 64 bits comes back as long, e.g. 42 gives 42L.
                    // One that does not, such as 1.5 or 1e30, falls back to double.
                    return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                // JSON null lands here.
                default:
                    return null;
            }
        }
    }
}
