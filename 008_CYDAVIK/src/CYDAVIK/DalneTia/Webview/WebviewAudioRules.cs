using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using System.Collections.Generic;
using System;

namespace CYDAVIK.DalneTia.Webview
{ 
	/// <summary>
	/// <para>The Rules for the UnityAudioPlayer to play, wrote to fit Webview code.</para>
	/// <para>Only background audio loops; no audio group is stopped, prevented or volume reduced.</para>
	/// </summary>
	public class WebviewAudioRules : BaseAudioRules 
	{
		/// <summary>
		/// The volume constants are unused by these rules, since GetVolumeReduction and
		/// GetReducedAudio always return 1.
		/// </summary>
		public const float DEFAULT_REDUCED_VOLUME = 0.5f;
		public const float DEFAULT_VOLUME = 1f;

		private Dictionary<AudioGroupType,List<AudioGroupType>> m_preventedBy;
		private Dictionary<AudioGroupType,List<AudioGroupType>> m_stops;
		private Dictionary<AudioGroupType,List<AudioGroupType>> m_volumeReduced;
		private Dictionary<AudioGroupType,bool> m_loops;
		
		/// <summary>
		/// Only m_loops is built here; m_preventedBy, m_stops and m_volumeReduced stay null because
		/// no method here reads them.
		/// </summary>
		public WebviewAudioRules() : base(){
			// <Groups that Loop. False if not listed.>
			m_loops = new Dictionary<AudioGroupType,bool>();
			// note that the Background audio actually loops from its own settings.
			m_loops.Add(AudioGroupType.BACKGROUND_AUDIO,true);
		}
	
		/// <summary>
		/// <para>Used to Stop audio groups that can't play together.</para>
		/// <para>Not in use as of Webview implementation, no group is stopped.</para>
		/// </summary>
		/// <param name="type">Utilizes Callers's Type as to set which AudioGroup's to be Stopped. </param>
		internal override List<AudioGroupType> GetStoppedGroups(AudioGroupType type) {
			// Null, not an empty list, means that no group is stopped; callers must accept null.
			return null;
		}		
	
	
		/// <summary>
		/// <para>Returns a list of the AudioGroupTypes preventing a sound from being played</para>
		/// <para>Doesn't matter if the type is playing or not, just that these will prevent the main type from playing.</para>
		/// <para>//@deprecated =>Not in use as of Webview implementation, </para>
		/// </summary>
		internal override bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList) {
			preventByList = null;
			return false;
        }
		/// <summary>
		/// Gets the volume reduction.
		/// </summary>
		internal override float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup) {
			// 1 keeps full volume whatever other groups are playing.
			return 1f;
		}
		
		/// <summary>
		/// DO NOT USE. DEPRECATED AND UNUSED IN WEBVIEW AS OF NOVEMBER 2021
		/// </summary>
		protected override float GetReducedAudio(AudioGroupType groupType) {
			return 1f;
		}

		internal override bool GetIsLooped(AudioGroupType type){
			// Groups that are not listed never loop.
			if (m_loops.ContainsKey(type)) {
				return m_loops[type];
			}
            return false;
		}
	}
}
