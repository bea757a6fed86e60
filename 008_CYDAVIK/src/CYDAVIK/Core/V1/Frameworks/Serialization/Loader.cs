using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Loads the framework's saved objects. Documents are read as XML; an object given as text is
    /// read as XML when it starts with '&lt;', else as JSON naming its class in "class".
    /// </summary>
    public class Loader
    {
        private static Loader m_instance;

        private readonly XMLLoadingStrategy m_xmlLoadingStrategy = new XMLLoadingStrategy();

        public static Loader instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Loader();
                }
                return m_instance;
            }
        }

        public SerializableObject LoadObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName,
            string documentName, ref string errorMessage, Type recomendedType)
        {
            return m_xmlLoadingStrategy.LoadObjectInFolder(documentFolderType, modelName, subFolderName, documentName, ref errorMessage, recomendedType);
        }

        /// <summary>
        /// Null (logged) when the text names no class of the app.
        /// </summary>
        public object LoadObjectFromString(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            if (content.TrimStart().StartsWith("<"))
            {
                return m_xmlLoadingStrategy.LoadByFileContent(DocumentFolderType.STREAMING_ASSETS, content);
            }
            var json = JObject.Parse(content);
            var typeName = (string)json["class"];
            var type = FindAppType(typeName);
            if (type == null)
            {
                Debug.LogError("Can not find class " + typeName + " for " + content);
                return null;
            }
            json.Remove("class");
            return json.ToObject(type);
        }

        /// <summary>
        /// A class of the app's own code with this full or short name.
        /// </summary>
        private static Type FindAppType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            var assembly = typeof(Loader).Assembly;
            var type = assembly.GetType(typeName);
            if (type == null)
            {
                foreach (var candidate in assembly.GetTypes())
                {
                    if (candidate.Name == typeName && candidate.IsClass && !candidate.IsAbstract)
                    {
                        return candidate;
                    }
                }
            }
            return type;
        }
    }
}
