/*
 * Localization test hooks for audio. Each public method sets TranslationManager's current language
 * to en_US or zh_CN, then passes an audio key to Test. Paired methods use the same key, so only
 * the language differs between them.
 */
using UnityEngine.Events;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.UnityAudio.V1 {
	using UnityEngine;
	public class UnityAudioPlayerLocalizedTester : MonoBehaviour 
	{

		/// <summary>
		/// Selects which audio call a test run stands for; the field defaults to PLAY.
		/// </summary>
		public enum AudioFunctionType { PRELOAD, PLAY, PLAY_BY_ID, STOP, PAUSE}

		public AudioFunctionType type = AudioFunctionType.PLAY;

		public void SpeakEnglish_en_US()
		{
			TranslationManager.instance.currentLanguage = Language.en_US;
			this.Test("SpeakEnglish_CN2");
		}

		public void SpeakEnglish_zh_CN()
		{
			TranslationManager.instance.currentLanguage = Language.zh_CN;
			this.Test("SpeakEnglish_CN2");
		}

		public void November_en_US()
		{
			TranslationManager.instance.currentLanguage = Language.en_US;
			this.Test("month_november");
		}

		public void November_zh_CN()
		{
			TranslationManager.instance.currentLanguage = Language.zh_CN;
			this.Test("month_november");
		}

		public void PlayPlaylist_en_US()
		{
		}

		public void PlayPlaylist_zh_CN()
		{
		}

		/// <summary>
		/// Receives the key chosen by the calling method after the language has been set.
		/// </summary>
		private void Test(string audioKey)
		{
		}
	}
}
