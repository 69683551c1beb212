// Replacement of the SimpleJson library on System.Text.Json: JsonObject dictionaries and DeserializeObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    // A JSON object; ToString() is its JSON text.
    public class JsonObject : Dictionary<string, object>
    {
        public JsonObject GetJsonObject(string key)
        {
            object value;
            return TryGetValue(key, out value) ? value as JsonObject : null;
        }

        // A number, or a string holding a whole number.
        public int GetInt(string key)
        {
            object value = this[key];
            string text = value as string;
            if (text != null)
            {
                return int.Parse(text, CultureInfo.InvariantCulture);
            }
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        // A string's value; for anything else (a number, a bool) its JSON text.
        public string GetString(string key)
        {
            object value = this[key];
            if (value == null || value is string)
            {
                return (string)value;
            }
            return SimpleJson.SerializeObject(value);
        }

        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }

    public static class SimpleJson
    {
        // Escapes only what JSON requires, so saved text stays readable.
        private static readonly JsonWriterOptions WriterOptions =
            new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Objects become JsonObject, arrays List<object>, numbers long (double when not whole).
        public static T DeserializeObject<T>(string json)
        {
            // Unlike SimpleJson, which turns a parsed value that is not already a T into one
            // through its serializer strategy and throws SerializationException on invalid text,
            // this stub only casts (throwing InvalidCastException) and lets System.Text.Json's
            // JsonException escape from Parse.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                object value = FromElement(document.RootElement);
                if (value is T)
                {
                    return (T)value;
                }
                throw new InvalidCastException("The JSON text is not a " + typeof(T).Name + ": " + json);
            }
        }

        internal static string SerializeObject(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, WriterOptions))
                {
                    Write(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = FromElement(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(FromElement(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ushort)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is ulong)
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (value is float || value is double || value is decimal)
            {
                writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary<string, object>)
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
                {
                    writer.WritePropertyName(pair.Key);
                    Write(writer, pair.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
