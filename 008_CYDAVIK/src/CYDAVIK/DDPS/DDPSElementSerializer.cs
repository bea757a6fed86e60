/*
 * Read-only Json.NET converter for any type assignable to T. ReadJson buffers the object into a
 * JObject and lets the subclass's Create pick and construct the concrete instance from it. It then
 * fills that instance's members from the same JSON. CanWrite is false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace CYDAVIK.DDPS
{
    public abstract class DDPSElementSerializer<T> : JsonConverter
    {
        public abstract T Create(Type objectType, JObject jObject);

        public override Boolean CanWrite
        {
            get { return false; }
        }

        public override Boolean CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null yields null without calling Create.
                return null;
            }

            // Buffering lets Create inspect fields before population, and CreateReader replays the
            // same JSON for Populate.
            var _jObject = JObject.Load(reader);

            var target = Create(objectType, _jObject);
            serializer.Populate(_jObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
