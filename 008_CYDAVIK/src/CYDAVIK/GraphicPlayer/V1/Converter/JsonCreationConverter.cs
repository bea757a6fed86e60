using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYDAVIK.GraphicPlayer.V1.Converter
{
    /// <summary>
    /// Base for read-only converters that choose the instance type from the JSON content itself.
    /// ReadJson buffers the object, asks the subclass's Create for an instance, then lets the
    /// serializer populate it; writing throws NotSupportedException.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jsonObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        // Load JObject from stream or use serializer.Populate() to fill in remaining fields 
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Buffering the whole object lets Create read any field, such as "type", first, and
            // CreateReader replays the same content for Populate.
            var obj = JObject.Load(reader);
            var target = Create(objectType, obj);
            serializer.Populate(obj.CreateReader(), target);
            
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("This converter only supports reading.");
        }
    }
}
