/*
 * Json.NET converter that writes a TTDateTime as its ToString text and reads it back from a string
 * token.
 */
using System;
using Newtonsoft.Json;

public class TTDateTimeConverter : JsonConverter {

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString());
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        TTDateTime val;
        switch (reader.TokenType)
        {
            case JsonToken.String:
                var s = serializer.Deserialize<string>(reader);
                // Text that does not parse yields null rather than an error.
                TTDateTime.TryParse(s, out val);
                break;

            case JsonToken.Null:
                val = null;
                break;
            default:
                // Tokens other than string or null, such as numbers, throw.
                throw new JsonSerializationException();
        }
        return val;
    }

    public override bool CanConvert(Type objectType)
    {
        if(objectType == typeof(TTDateTime)) return true;
        return false;
    }
}
