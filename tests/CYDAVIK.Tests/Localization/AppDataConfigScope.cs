using System;
using System.IO;
using CYDAVIK.Core.V1.AppData;
using UnityEngine;

namespace CYDAVIK.Tests.Localization
{
    /// <summary>
    /// A build's config for these market and languages: this machine's AppDataConfig (under the data root's Resources/, where the
    /// host writes it) loaded by AppData's own loader; the next reset puts AppData's static state back.
    /// </summary>
    sealed class AppDataConfigScope : IDisposable
    {
        readonly string m_file = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "Resources", "AppDataConfig.json");

        public AppDataConfigScope(string market, string defaultLanguage, string localizedLanguage)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_file));
            File.WriteAllText(m_file, "{\"uri\":\"http://localhost\",\"platform\":\"android\",\"store\":\"GOOGLE\","
                + "\"storesURL\":{\"GOOGLE\":\"https://store.example/app\"},\"storesBundleID\":{\"GOOGLE\":\"com.example.app\"},"
                + "\"international\":{\"market\":\"" + market + "\",\"defaultLanguage\":\"" + defaultLanguage
                + "\",\"localizedLanguage\":\"" + localizedLanguage + "\"}}");
            AppData.LoadConfigWithoutEvent();
        }

        public void Dispose() => File.Delete(m_file);
    }
}
