/*
 * Plays the voiceover keyed by m_soundId through ArtToolBox.PlayVO.
 */
using UnityEngine;

namespace CYDAVIK.ArtActivities.UI
{
	public class ColorSoundInfo : MonoBehaviour
	{
        public string m_soundId;

		public void PlayVoiceover()
		{
            ArtToolBox.Find().PlayVO(m_soundId);
		}
	}
}
