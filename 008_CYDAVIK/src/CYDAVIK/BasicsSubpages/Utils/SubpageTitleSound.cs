/*
 * Plays subpage title audio in two ways. SetAudio passes a localization key to the localized
 * player in the "BasicsSubpages" context, on the content group and marked to play on awake. Play
 * restarts a coroutine that builds a CDN URL and hands it to the audio controller with the id as
 * unique id. Pause stops that coroutine, any local AudioSource and all controller sounds.
 */
using CYDAVIK.UnityAudio.V1;

using UnityEngine;
using UnityEngine.Networking;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class SubpageTitleSound : MonoBehaviour
    {
        private Coroutine m_coroutine = null;

        public void SetAudio(string audioUrl, string tag = null)
        {

            SoundConfigParamObject param =
                new SoundConfigParamObject();
            {
                param.m_localizationContext = "BasicsSubpages";
                param.m_localizedKey = audioUrl;
                param.m_isPlayOnAwake = true;
                param.m_groupType = AudioGroupType.CONTENT_AUDIO;
                param.m_tag = tag;
            }
            
            UnityAudioPlayerLocalized.instance.PlaySound(param);
            
            Debug.Log("Playing title audio via new style. Audio file name: " + audioUrl);
        }

        public void Play(string audioUrl)
        {
            if (m_coroutine != null)
            {
                // The previous coroutine is stopped, so only the latest request proceeds.
                StopCoroutine(m_coroutine);
            }

            m_coroutine = StartCoroutine(StartPlaySoundUnity(audioUrl));
        }

        System.Collections.IEnumerator StartPlaySoundUnity(string uniqueId)
        {
            // Example: CDN root R and id "title.mp3" give the clip path "R/title.mp3".
            string cdnContentUrl = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
            UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject()
            {
                m_uniqueId = uniqueId,
                m_pathToClip = cdnContentUrl + "/" + uniqueId
            });
            yield return null;
        }

        public void Pause()
        {
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
            
            if (gameObject.GetComponent<AudioSource>())
            {
                AudioSource _audioSource = gameObject.GetComponent<AudioSource>();
                _audioSource.Stop();
            }

            UnityAudioPlayerController.instance.StopAllSounds(true);
        }

	    /// <summary>
	    /// Forwards to Play, so the unique id is used as the file path under the CDN root.
	    /// </summary>
	    private void OnPlaySound(string uniqueId)
	    {
	        Play(uniqueId);
	    }
    }
}
