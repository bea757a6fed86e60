using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Core.V1.Utils;
using LitJson;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ExternalConfigSystem
{
    /// <summary>
    /// A named section of the external configuration, written to and read from JSON by hand.
    /// Subclasses call the base first and then add their own keys.
    /// </summary>
    public abstract class ConfigBase : ISerializableExplicitly
    {
        private const string JSON_KEY_NAME = "name";

        public string name { get; set; }

        public virtual void Initialize()
        {
            name = GetType().Name;
        }

        public JsonData JsonExport()
        {
            var jsonData = new JsonData();
            jsonData.SetJsonType(JsonType.Object);
            JsonExportWork(jsonData);
            return jsonData;
        }

        public virtual void JsonExportWork(JsonData aJsonData)
        {
            aJsonData[JSON_KEY_NAME] = name;
        }

        public virtual void JsonImport(JsonData aJsonData)
        {
            name = JsonDataUtil.StringGet(aJsonData, JSON_KEY_NAME, name);
        }

        /// <summary>
        /// Reads the values a debug build may override; the base has none.
        /// </summary>
        public virtual void JsonImportDebugOnly(JsonData aJsonData)
        {
        }
    }
}
