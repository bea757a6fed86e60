/*
 * Reads JSON into Dictionary<T, F>, accepting either a JSON object or an empty array for the
 * value. An object is copied token by token into a new JSON string, then deserialized with
 * JsonConvert's default settings. An empty array becomes an empty dictionary. Null, a string, an
 * array whose first element is null or undefined, and any other token all give null. Writing is
 * not supported.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

namespace Newtonsoft.Json.Converters
{
    public class DictionaryOrEmptyArrayItemConverter<T, F> : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(System.Collections.Generic.Dictionary<T, F>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Changes the setting on the passed serializer itself, so it stays in effect for
            // whatever that serializer reads afterward.
            serializer.NullValueHandling = NullValueHandling.Ignore;
            switch (reader.TokenType)
            {
                // One Read moves past the array start to the first element; for [] that token is
                // EndArray, which yields an empty dictionary.
                case JsonToken.StartArray:
                    //now we have an array token
                    reader.Read();
                    //empty arrays will not be of type EmptyArray. They will just be EndArray

                        if (reader.TokenType == JsonToken.Null || reader.TokenType == JsonToken.Undefined)
                        {
                            Debug.LogWarning("JSON converter: empty, null or undefined array");
                            return null;
                        }
                        else if (reader.TokenType == JsonToken.EndArray)
                        {
                            Debug.LogWarning("Returning a new empty default dictionary: " + typeof(T) + "  ||  " + typeof(F));
                            return new System.Collections.Generic.Dictionary<T, F>();
                        }
                        else
                        {
                            Debug.LogError("Tried to deserialize: " + typeof(T) + "  ||  " + typeof(F));
                            // Example: [1] or ["a"] reaches this branch and throws.
                            throw new JsonSerializationException("Non-empty JSON array does not make a valid Dictionary!");
                        }
                case JsonToken.Null:
                    return null;
                case JsonToken.StartObject:
                    //now we have a Startobject token           
                    StringWriter stringWriter = new StringWriter();
                    JsonTextWriter jsonWriter = new JsonTextWriter(stringWriter);
                    jsonWriter.WriteStartObject();
                    int depth = reader.Depth;
                    // Depth returns to the object's own depth at its closing brace, which ends the
                    // loop without writing that brace; WriteEndObject supplies it. WriteToken
                    // copies a nested object or array whole.
                    while (reader.Read() && reader.Depth > depth)
                    {
                        jsonWriter.WriteToken(reader);
                    }
                    jsonWriter.WriteEndObject();
                    jsonWriter.Flush();

                    // Calls JsonConvert directly rather than the passed serializer, so that
                    // serializer's settings and converters do not apply to this read.
                    System.Collections.Generic.Dictionary<T, F> result = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<T, F>>(stringWriter.ToString());
                    return result;
                case JsonToken.String:
                	return null;
                default:
                    //shouldn't be here
                    return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
  }
}
