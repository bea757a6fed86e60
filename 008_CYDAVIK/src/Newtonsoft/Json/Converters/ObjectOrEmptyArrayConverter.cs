using System;
using System.Collections;
using Newtonsoft.Json;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Reads a T that the server sends as an empty JSON array when it has nothing. An empty array
    /// gives an empty collection when T is a collection (a dictionary, a list) and null for any
    /// other object; an object is read as T. It is read-only.
    /// </summary>
    public class ObjectOrEmptyArrayConverter<T> : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            bool isCollection = typeof(IEnumerable).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(string);
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                case JsonToken.StartArray:
                    if (isCollection && !typeof(IDictionary).IsAssignableFrom(typeof(T)))
                    {
                        return serializer.Deserialize(reader, typeof(T));
                    }
                    reader.Read();
                    if (reader.TokenType != JsonToken.EndArray)
                    {
                        throw new JsonSerializationException("Non-empty JSON array does not make a valid " + typeof(T));
                    }
                    return isCollection ? Activator.CreateInstance(typeof(T)) : null;
                default:
                    return serializer.Deserialize(reader, typeof(T));
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
