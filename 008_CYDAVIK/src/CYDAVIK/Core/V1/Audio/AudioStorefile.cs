/*
 * Holds string key/value pairs as a serializable list of entries instead of a dictionary, so
 * Unity's serializer can store them.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1.Network;
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Audio
{
    [System.Serializable]
    public class AudioStorefile
    {
        public List<AudioEntry> m_audioEntries = new List<AudioEntry>();

        [System.Serializable]
        public class AudioEntry
        {
            public string key;
            public string value;
        }
    }
}
