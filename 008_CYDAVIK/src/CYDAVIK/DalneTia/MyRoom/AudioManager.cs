/*
 * Registers audio clips by id, asks the shared audio player to preload each one from the content
 * CDN root, and passes the load result to the caller's callback. PreLoad records an entry before
 * it requests the load, so that PreLoadComplete can find it by id. PlaySound and Exits act only on
 * ids registered here. The constructor runs Setup because every method reads the dictionary it
 * creates.
 */
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class AudioManager
	{
		private const string TICKETS_PREFIX = "tickets_";

		public string ticketVOPath = string.Empty;
		Dictionary<string, AudioC> audioClips;

		public AudioManager()
		{
			Setup();
		}

		public void SetTicketVOPath(string audioPath)
		{
			// Only a prefix is stored here; GetTicketVO appends the count and ".mp3", so for 3
			// tickets it returns this prefix followed by "3.mp3".
			ticketVOPath = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + audioPath;
		}

		public string GetTicketVO(int numTickets)
		{
			return $"{ticketVOPath}{numTickets}.mp3";
		}

		public void PreLoad(string uniqueId, string partialPath, Action<bool, string> callback)
		{
			// A repeated id is ignored, so the second caller's callback is never registered or
			// called.
			if (audioClips.ContainsKey(uniqueId))
			{
				return;
			}

			AudioC audio = new AudioC();
			audio.uniqueId = uniqueId;
			audio.partialPath = partialPath;
			audio.callback = callback;

			// The entry is stored before the load is requested, so a completion that arrives at
			// once still finds it.
			audioClips.Add(uniqueId, audio);

			SoundConfigParamObject config = new SoundConfigParamObject();
			config.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + partialPath;
			config.m_uniqueId = uniqueId;
			config.m_isPlayOnAwake = false;
			config.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

			UnityAudioPlayerController.instance.PreloadSound(config, PreLoadComplete, 0);
		}

		public void PreLoadComplete(bool success, string id)
		{
			// Results for ids that were never registered here are dropped without a callback.
			if(audioClips.ContainsKey(id))
			{
				audioClips[id].success = success;
				audioClips[id].callback.Invoke(success, id);
			}
		}

		public void PlaySound(string uniqueId)
		{
			if (!audioClips.ContainsKey(uniqueId))
				return;
			UnityAudioPlayerController.instance.PlaySoundById(uniqueId, null, null, false);
		}

		public bool Exits(string uniqueId)
		{
			bool result = false;

			if(audioClips.ContainsKey(uniqueId))
			{
				result = true;
			}

			return result;
		}

		public void Setup()
		{
			audioClips = new Dictionary<string, AudioC>();
		}
	}

	public class AudioC
	{
		public string partialPath;
		public string uniqueId;
		public Action<bool, string> callback;
		public bool success;
	}
}
