/*
 * JSON models for an audio recording response: a map from name to entries, each holding an
 * external ID, a download URL and an update timestamp stored as an int.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.WebServices.V1
{
	public class GetAudioRecordingPayload : Payload
	{
        /// <summary>
        /// Audio file data, keyed by name.
        /// </summary>
        [JsonProperty("audio_files")]
        public Dictionary<string, AudioData> m_bundlePaths;

	}

	public class AudioData
	{
		 [JsonProperty("external_id")]
        public int m_id;

		[JsonProperty("url")]
        public string m_url;
		
		[JsonProperty("timestamp_updated")]
        public int m_timestamp;
	}
}
