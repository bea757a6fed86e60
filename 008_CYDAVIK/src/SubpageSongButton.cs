/*
 * Lets a button toggle a localized song. Start binds the Song button and preloads the sound;
 * clicks are ignored until the preload callback marks it ready, then each click alternates between
 * playing and stopping it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CYDAVIK.Analytics.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SubpageSongButton : BindedObject
{
		public string m_subpageSong;

		private SoundConfigParamObject m_po;

		private bool m_isSoundReady = false;
		private bool m_isPlaying = false;

		void Start()
		{
			SubcribeButons(this.transform, null);
			StartCoroutine(StartPreloadSoundUnity());
		}

		[BindedHandlerForButton("Song")]
		public void OnButtonClicked()
		{
			if (!string.IsNullOrEmpty(m_subpageSong) && m_isSoundReady)
			{
				// The playing flag changes only on clicks, so a song that ends by itself still
				// counts as playing and the next click issues a stop.
				m_isPlaying = !m_isPlaying;
				if (m_isPlaying)
				{
					UnityAudioPlayerLocalized.instance.PlaySound(m_po, null,null);
				}
				else
				{
					UnityAudioPlayerLocalized.instance.StopSound(m_po.m_localizedKey, m_po.m_localizationContext);
				}
			}
		}

		IEnumerator StartPreloadSoundUnity()
		{
			string szSoundHover = m_subpageSong;
			// e.g. colors_song.mp3 becomes the localized key colors_song.
			if (szSoundHover.Contains(".mp3"))
			{
				szSoundHover = szSoundHover.Replace(".mp3", string.Empty);
			}

			string szLocalizationContext = string.Empty;

			// The context stays BasicsSubpages unless a parent BasicLandingPageManagerMVC supplies
			// its asset key.
			szLocalizationContext = "BasicsSubpages";
			BasicLandingPageManagerMVC basicMainPage = this.GetComponentInParent<BasicLandingPageManagerMVC>();
			if (basicMainPage != null)
			{
				szLocalizationContext = basicMainPage.GetAssetKey();
			}

			m_po = new SoundConfigParamObject
			{
				m_localizedKey = szSoundHover,
				m_localizationContext = szLocalizationContext,
				m_groupType = AudioGroupType.BACKGROUND_AUDIO,
				m_isPlayOnAwake = false
			};

			UnityAudioPlayerLocalized.instance.PreloadSound(m_po,OnSongAudioReady);
			yield return null;
		}

		void OnSongAudioReady(bool success, string uniqueId)
		{
			Debug.Log("Song " + m_subpageSong + " is ready");
			// Readiness is set whatever the success argument reports.
			m_isSoundReady = true;
		}
}
