/*
 * Plays one tune's audio by id and, each frame, passes the player's current position to
 * HighlightPlayer. Playback stops once the accumulated frame time reaches the clip duration, and
 * stopping clears all key highlights.
 */
using CYDAVIK.SubjectPagesKeyboard.V1.Highlight;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;

namespace CYDAVIK.SubjectPagesKeyboard.V1.Audio
{
    public class AudioPlayer : MonoBehaviour
    {
        public HighlightPlayer m_highlightPlayer;
        private bool playing;
        public static AudioPlayer Instance { get; private set; }

        private string currentSoundId;

        private float m_duration;
        private float m_time;


        /// <summary>
        /// Destroy removes only the previous AudioPlayer component, not its GameObject, so the
        /// newest instance is the one that stays.
        /// </summary>
        public void Awake()
        {
            if (Instance != null)
            {
                Destroy(Instance);
            }
            Instance = this;
            playing = false;
        }

        /// <summary>
        /// The previous sound is stopped before the new one starts; the duration is read right
        /// after play, and the elapsed timer restarts at zero.
        /// </summary>
        public void PlayWithCore(string id)
        {
            if (currentSoundId != null)
            {
                UnityAudioPlayerController.instance.StopSound(currentSoundId);
            }
            playing = true;
            currentSoundId = id;
            UnityAudioPlayerController.instance.PlaySoundById(id, null, null, false);
            m_duration = UnityAudioPlayerController.instance.GetTimeDuration(id);
            m_time = 0;

        }



        /// <summary>
        /// If no sound has been played yet, this only clears highlights.
        /// </summary>
        public void Stop()
        {


            m_highlightPlayer.Clear();
            playing = false;

            if (!string.IsNullOrEmpty(currentSoundId))
            {
                UnityAudioPlayerController.instance.StopSound(currentSoundId);
            }
        }




        public void Update()
        {
            if (playing)
            {
                float currentTime = UnityAudioPlayerController.instance.GetTimeAsSeconds(currentSoundId);
                m_highlightPlayer.UpdateHighlights(currentTime);

                // The end is detected from summed deltaTime rather than the reported position,
                // e.g. with a 3.0 s duration playback stops on the first frame where the sum
                // reaches 3.0.
                m_time += Time.deltaTime;
                if(m_time >= m_duration)
                {
                    Stop();
                }
            }
        }
    }
}
