/*
 * The toddler play page. When the asset list arrives, it picks one of five songs at random as
 * looping background music and preloads every other listed clip as an effect, skipping the songs
 * that were not picked. Effects from a fixed list are saved as the crank's random sounds. Sliders
 * with "ladybug" in their name play stepped slide sounds. The crank button triggers one to three
 * random animated buttons plus a random sound. The loading indicator, shown in Awake, is hidden
 * once the number of load callbacks matches the number of clips preloaded.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using static CYDAVIK.UnityAudio.V1.Sound2D;
using CYDAVIK.WebServices.V1;
using GAF.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.ToddlerTime {
    public class ToddlerTimeLandingPage : CYDAVIK.Pages.V1.BasePageWithParameters
    {
        /// <summary>
        /// Prefixed to every asset key to make the sound id, for example "boing" becomes
        /// "toddler_time_boing".
        /// </summary>
        private const string AUDIO_PREFIX = "toddler_time_";
        private const string AUDIO_ASSETS_KEY = "toddler_time_page_audio"; 

        private const string CRANK_BUTTON = "Crank";

        private static readonly List<string> BACKGROUND_MUSIC_KEYS = new List<string>() { 
            "five_little_monkeys",  
            "pop_goes_the_weasel",  
            "my_bonnie",  
            "itsy_bitsy_spider",  
            "london_bridge",  
        };        

        private static readonly List<string> RANDOM_SOUND_KEYS = new List<string>()
        { 
             "lever_pull",
             "aoogah",
             "bell_ring_1",
             "bell_ring_2",
             "boing",
             "bounce",                          
             "kazoo_song",            
             "horn_1",
             "horn_2",
             "harp_twinkle",
             "party_whistle",
             "squeak_1",
             "squeak_2",             
             "whistle_1",
             "whistle_2"
        };        
        
        /// <summary>
        /// Slide sounds are numbered 1 to 13, so their ids run from toddler_time_slide_1 to
        /// toddler_time_slide_13.
        /// </summary>
        private const int FIRST_LADYBUG_SLIDER_SOUND_IDX = 1;
        private const int NUM_LADYBUG_SLIDER_SOUNDS = 13;
        private const string BASE_LADYBUG_SLIDER_SOUND = "slide_";
        /// <summary>
        /// Zero means no slide sound has played yet, so there is nothing to stop.
        /// </summary>
        private int m_lastLadybugSliderIndex = 0;

        private List<string> m_randomSoundNames = new List<string>();

        // cache the list of buttons which have animations so the activation sets can be done at random
        private List<ButtonHandler> m_animationButtons = new List<ButtonHandler>();

        /// <summary>
        /// Clips expected to call OnSoundLoaded, set in OnReceivedData, which is compared with the
        /// loaded count below.
        /// </summary>
        private int m_TotalNumAudioClips = 0;
        private int m_AudioClipsLoaded = 0;

        protected override void Awake()
        {
            base.Awake();

            // override the Handle line to also check if it is a slider
            Slider [] sliders = GetComponentsInChildren<Slider>();

            for (int i = 0; i < sliders.Length; ++i)
            {
                // ladybug slides handled differently
                if (sliders[i].name.ToLowerInvariant().Contains("ladybug"))
                {
                    sliders[i].onValueChanged.AddListener(OnLadybugSliderValueChanged);
                }
            }

            // Stays visible until OnSoundLoaded has counted every preloaded clip.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);            
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            // of the managed sounds randomly pick one to actually be loaded as the "background music"
            string backgroundSoundKey = BACKGROUND_MUSIC_KEYS[Random.Range(0 , BACKGROUND_MUSIC_KEYS.Count)];
            
            if (data.m_payload != null)
            {                
                var payload = data.m_payload;

                // Only the chosen song is preloaded; the other four are skipped below. For
                // example, 20 listed clips including all five songs gives 20 - 4 = 16 clips
                // expected.
                m_TotalNumAudioClips = payload.m_assets[AUDIO_ASSETS_KEY].Count - (BACKGROUND_MUSIC_KEYS.Count - 1);

                foreach (KeyValuePair<string, string> audioPathData in payload.m_assets[AUDIO_ASSETS_KEY])
                {
                    SoundConfigParamObject objectParameters = new SoundConfigParamObject();
                    objectParameters.m_uniqueId = AUDIO_PREFIX + audioPathData.Key;
                    // The full clip URL is the CDN content root followed by the asset's relative
                    // path.
                    objectParameters.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(CYDAVIK.WebServices.V1.ServicesWrapperBase.DomainKey.CdnContentRootUrl) + audioPathData.Value;
                    objectParameters.m_isPlayOnAwake = false;
                    
                    if (audioPathData.Key == backgroundSoundKey)
                    {                        
                        objectParameters.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
                        // The chosen song starts itself once loaded and loops; no other code here
                        // starts it.
                        objectParameters.m_isPlayOnLoad = true;
                        objectParameters.m_isLooped = true;
                    }
                    else
                    {
                        objectParameters.ignoreDuplication = true;
                        objectParameters.m_groupType = AudioGroupType.EFFECT_AUDIO;                                                
                        
                        if( BACKGROUND_MUSIC_KEYS.Contains(audioPathData.Key) )
                        {
                            // Skipped songs are never preloaded and never counted, which matches
                            // the subtraction above.
                            continue;
                        }
                     }

                    UnityAudioPlayerController.instance.PreloadSound(objectParameters, OnSoundLoaded);

                    // Only keys in RANDOM_SOUND_KEYS that were actually listed and preloaded can
                    // be picked by the crank.
                    if ( RANDOM_SOUND_KEYS.Contains(audioPathData.Key) )
                    {
                        m_randomSoundNames.Add(AUDIO_PREFIX + audioPathData.Key);
                    }
                }
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + AUDIO_ASSETS_KEY);
            }
        }

        protected override void AddPointerEventHandler(GameObject child)
        {
            // to prevent some lazy logic from happeneing, disable the tapping aspect of the child
            base.AddPointerEventHandler(child);

            PointerEventHandler childPointerHandler = child.GetComponent<PointerEventHandler>();
            // Tap rate is turned off for every child that gets a pointer handler through this
            // page.
            childPointerHandler.useTapRate = false;

        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {                        
            // The crank is matched by exact GameObject name.
            if (child.name == CRANK_BUTTON)
            {
                // crank button sets off animations
                pointerEventHandler.OnTapAction += OnCrankButtonPress;
            }
            else if( child.GetComponentInChildren<Animator>() != null || child.GetComponentInChildren<GAFMovieClip>() != null)
            {
                // Any other child with an Animator or GAFMovieClip anywhere beneath it is saved
                // for the crank to choose from.
                m_animationButtons.Add(child.GetComponent<ButtonHandler>());
            }
        }

        private void PlayRandomSound()
        {
            // If no random sound keys were listed, the crank plays nothing.
            if (m_randomSoundNames.Count > 0)
            {
                int soundIndex = UnityEngine.Random.Range(0, m_randomSoundNames.Count);
                PlayManualSound(m_randomSoundNames[soundIndex]);
            }
        }

        private void PlayLadybugSliderSound(int soundIdx)
        {
            // The id built here matches the toddler_time_ prefix added in OnReceivedData, for
            // example toddler_time_slide_7.
            PlayManualSound(AUDIO_PREFIX + BASE_LADYBUG_SLIDER_SOUND + soundIdx);
        }

        private void StopLadybugSliderSound(int soundIdx)
        {
            UnityAudioPlayerController.instance.StopSound(AUDIO_PREFIX + BASE_LADYBUG_SLIDER_SOUND + soundIdx);
        }

        private void PlayManualSound(string soundName)
        {
            UnityAudioPlayerController.instance.PlaySoundById(soundName);
        }
        private void StopManualSound(string soundName)
        {
            UnityAudioPlayerController.instance.StopSound(soundName);
        }

        private void OnLadybugSliderValueChanged(float value)
        {
            int firstIdx = FIRST_LADYBUG_SLIDER_SOUND_IDX;
            int lastIdx = FIRST_LADYBUG_SLIDER_SOUND_IDX + (NUM_LADYBUG_SLIDER_SOUNDS - 1);

            // The slider value is mapped from 1 to 13 and rounded. For example, 0.5 gives Lerp
            // 7.0, which plays slide_7, and 0.04 gives 1.48, which rounds to 1. The clamp keeps
            // values outside 0 to 1 within range.
            int soundIdx = Mathf.Clamp(Mathf.RoundToInt(Mathf.Lerp(firstIdx, lastIdx, value)), firstIdx, lastIdx);

            // A new sound starts only when the step changes, so dragging within one step does not
            // restart it.
            if (m_lastLadybugSliderIndex != soundIdx)
            {
                // The previous step's sound is stopped before the new one plays, so only one slide
                // sound is heard at a time.
                if (m_lastLadybugSliderIndex > 0)
                {
                    StopLadybugSliderSound(m_lastLadybugSliderIndex);
                }

                m_lastLadybugSliderIndex = soundIdx;
                PlayLadybugSliderSound(soundIdx);
            }
        }

        private void OnCrankButtonPress()
        {
            // A copy is made so the removals below do not shrink the cached list.
            List<ButtonHandler> animatorsToSelectFrom = new List<ButtonHandler>(m_animationButtons);

            // The upper bound is exclusive, so between one and three animations are triggered.
            int numberOfAnimationsToTrigger = UnityEngine.Random.Range(1, 4);

            for(int i = 0 ; i < numberOfAnimationsToTrigger ; ++i)
            {
                int animatorIndex = UnityEngine.Random.Range(0, animatorsToSelectFrom.Count);
                animatorsToSelectFrom[animatorIndex].OnButtonClicked(animatorsToSelectFrom[animatorIndex].gameObject);
                // Removing the chosen button means one crank press never triggers the same button
                // twice.
                animatorsToSelectFrom.RemoveAt(animatorIndex);
            }

            PlayRandomSound();
        }

        protected override void OnSoundLoaded(bool succes, string id)
        {
            // track how many have been loaded before showing
            m_AudioClipsLoaded++;
            if (m_AudioClipsLoaded == m_TotalNumAudioClips)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }
    }
}
