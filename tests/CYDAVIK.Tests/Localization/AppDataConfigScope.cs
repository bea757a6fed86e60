using System;
using System.Collections.Generic;
using System.Reflection;
using CYDAVIK.Core.V1.AppData;
using Newtonsoft.Json;

namespace CYDAVIK.Tests.Localization
{
    /// <summary>
    /// Gives AppData a config as LoadLocalConfigFile would read it from the AppDataConfig text, and
    /// puts AppData's static state back afterwards.
    /// </summary>
    sealed class AppDataConfigScope : IDisposable
    {
        readonly Dictionary<FieldInfo, object> m_saved = new Dictionary<FieldInfo, object>();

        public AppDataConfigScope(string market, string defaultLanguage, string localizedLanguage)
        {
            foreach (FieldInfo field in typeof(AppData).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly) m_saved[field] = field.GetValue(null);
            }

            string json = "{\"uri\":\"http://127.0.0.1:1\",\"platform\":\"android\",\"store\":\"GOOGLE\","
                + "\"storesURL\":{\"GOOGLE\":\"https://store.example/app\"},\"storesBundleID\":{\"GOOGLE\":\"com.example.app\"},"
                + "\"international\":{\"market\":\"" + market + "\",\"defaultLanguage\":\"" + defaultLanguage
                + "\",\"localizedLanguage\":\"" + localizedLanguage + "\"}}";
            AppDataJson config = JsonConvert.DeserializeObject<AppDataJson>(json);
            typeof(AppData).GetMethod("UpdateDataUsingJson", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { config });
        }

        public void Dispose()
        {
            foreach (KeyValuePair<FieldInfo, object> saved in m_saved) saved.Key.SetValue(null, saved.Value);
        }
    }
}
