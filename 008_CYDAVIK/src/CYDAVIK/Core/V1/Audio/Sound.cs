/*
 * Holds one sound's id, url, type, autostart and looping flags, its clip and an optional play
 * callback; AudioPlayerController queues it by uniqueId and plays its clip on the shared source.
 */
using System;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
	/// <summary>
	/// Data class for playing audio in the CYDAVIK.Core.Audio package.
	/// </summary>
	public class Sound
	{
		/// <param name="uniqueId">A unique ID for highlighting text with sound from References</param>
		public delegate void PlaySoundDelegate(string uniqueId);

		private string m_uniqueId;
		private string m_url;
		private string m_type;
		private bool m_autostart;
		private bool m_looping;
		
		[NoSerialization]
		public AudioClip clip     { get; set; }

		/// <summary>
		/// Invoked by ExecuteSoundEvent with this sound's id; it may be null, as PlayOrLoadAndPlay
		/// passes.
		/// </summary>
		public Sound.PlaySoundDelegate m_playSound;

		public Sound(PlaySoundDelegate onPlaySound, string url, string type, bool autostart = false, bool looping = false)
		{
			// The generated id is a random value from 0 to 999999998, zero-padded to nine digits,
			// so 42 gives "000000042"; ids are not compared with others, and AddAudio keeps the
			// first Sound stored under a repeated id.
			m_playSound = onPlaySound;
			//setting uniqueId
			m_uniqueId = UnityEngine.Random.Range(0, 999999999).ToString("D9");
			m_url = url;
			m_type = type;
			m_autostart = autostart;
			m_looping = looping;
		}
		
		/// <summary>
		/// Takes the id exactly as given, so callers can register completion callbacks under an id
		/// they already know.
		/// </summary>
		public Sound(PlaySoundDelegate onPlaySound, string uniqueId, string url, string type, bool autostart = false, bool looping = false)
		{
			m_playSound = onPlaySound;
			m_uniqueId = uniqueId;
			m_url = url;
			m_type = type;
			m_autostart = autostart;
			m_looping = looping;
		}
		
		public string uniqueId { get { return m_uniqueId; } }
		public string     url { get { return m_url;   } }
		public string    type { get { return m_type;  } }
		public bool autostart { get { return m_autostart;  } }
		public bool looping { get { return m_looping;  } }
	}
}
