/*
 * Maps each AudioGroupType value to a group of the AudioMixer loaded from Resources under
 * AUDIO_MIXER_NAME, matching enum names to group names case-insensitively. It sets and reads each
 * group's volume through an exposed mixer parameter named after the group. The first instance to
 * wake becomes the static instance, which Sound2D uses to choose its output group and which must
 * exist before sounds are created.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using System;

namespace CYDAVIK.UnityAudio.V1
{
	public class Sound2dChannelController : MonoBehaviour
	{
	    #region Private Members

		private Dictionary<AudioGroupType, AudioMixerGroup> m_groupDict;
		private static Sound2dChannelController m_instance;

	    #endregion

        #region Static Members

        public const string AUDIO_MIXER_NAME = "AudioMixer";
		
	    #endregion

        #region Get Set Members

        public static Sound2dChannelController instance
        {
            get { return m_instance; }
            private set { m_instance = value; }
        }
        
        #endregion

        #region Unity Methods

        void Awake()
		{
			// Later instances do not replace the static instance but still build their own
			// dictionary.
			if (m_instance == null)
			{
				m_instance = this;	
			}

			m_groupDict = new Dictionary<AudioGroupType, AudioMixerGroup>();
			var groupValues = Enum.GetValues(typeof (AudioGroupType)) as AudioGroupType[] ;
			var masterAudioMixer = Resources.Load<AudioMixer>(AUDIO_MIXER_NAME);
            if (masterAudioMixer == null)
            {
                Debug.LogError(string.Format("{0} was not found. Audio will not work.", AUDIO_MIXER_NAME));
            }
            else
            {
				// An empty path matches every group in the mixer.
				var found = masterAudioMixer.FindMatchingGroups(string.Empty);
				for (int i = 0; i < groupValues.Length; ++i)
				{
					// Example: BACKGROUND_AUDIO becomes "background_audio", which must equal a
					// mixer group's name in lowercase.
					string nameTest = groupValues[i].ToString().ToLower();
					for (int j = 0; j < found.Length; ++j)
					{
						if (found[j].name.ToLower().Equals(nameTest))
						{
							m_groupDict.Add(groupValues[i], found[j]);
							// Only the first matching group is used for each enum value.
							break;
						}
					}
				}
            }

			// final check
			if (groupValues.Length != m_groupDict.Count)
			{
				// Logged when any enum value found no group, including when the mixer itself
				// failed to load.
				Debug.LogError ("All groups defined in AudioGroupType must have a matchng AudioMixerGroup. This will impair Audio functionality.");
			}
		}

        #endregion

        #region Public Methods

        public AudioMixerGroup GetAudioMixerGroup( AudioGroupType type )
		{
            AudioMixerGroup returnValue;

            // Unmapped types log an error and return null, which Sound2D then assigns as its
            // output group.
            if (m_groupDict.TryGetValue(type, out returnValue))
            {
                return returnValue;
            }
            else
            {
                Debug.LogError("You requested an audio group that was not defined in Sound2dChannelController.");
                return null;
            }
		}
		public void ChangeAudioGroupVolume(AudioGroupType type, float volume)
		{
			var val = Mathf.Abs(Mathf.Clamp01(volume));
			// Maps 0..1 linearly onto decibels: 0 gives -80, 0.5 gives -30 and 1 gives 20. The
			// result stays within the range clamped below.
			volume = -80 + (val * 100);	
			ChangeAudioGroupVolumeDb(type, volume);
		}

	    public void ChangeAudioGroupVolumeDb(AudioGroupType type, float volume)
	    {
	        // Clamped to -80..20 dB.
	        volume = Mathf.Clamp(volume, -80, 20);
            // Indexing the dictionary directly throws KeyNotFoundException for an unmapped type,
            // unlike GetAudioMixerGroup.
            m_groupDict[type].audioMixer.SetFloat(GetTypeVolumeString(type), volume);
	    }

	    public float GetAudioGroupVolume(AudioGroupType type)
		{
		    float volume;
		    // Reads the same exposed parameter that ChangeAudioGroupVolumeDb writes.
		    m_groupDict[type].audioMixer.GetFloat(GetTypeVolumeString(type), out volume);
			return volume;
		}
	    
		private string GetTypeVolumeString(AudioGroupType type)
		{
			// Example: BACKGROUND_AUDIO gives "background_audioVolume", which must be the exposed
			// parameter's name in the mixer.
			return type.ToString().ToLower() + "Volume";
		}
	    #endregion
	}
}
