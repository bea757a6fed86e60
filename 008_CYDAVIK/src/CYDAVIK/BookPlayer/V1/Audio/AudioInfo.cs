/*
 * Keeps an audio clip's id and download progress, and reads its duration and playback position
 * from UnityAudioPlayerController by that id. It converts sample counts to seconds.
 */
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.Video;

namespace CYDAVIK.BookPlayer.V1.Audio
{
    public class AudioInfo
    {
        private string m_id;
        private float m_downloadedProgress = 0;
        /// <summary>
        /// -1 means the duration has not been fetched yet.
        /// </summary>
        private float m_duration = -1;
        private bool m_loaded = false;
        private float m_inverseSamplingRate = 0;

        public string Id { get { return m_id; } set { m_id = value; } }
        public float DownloadedProgress { get { return m_downloadedProgress; } set { m_downloadedProgress = value; } }
        /// <summary>
        /// The first read asks the controller and caches the value. A negative result leaves the
        /// cache unset, so the next read asks again.
        /// </summary>
        public float Length { get { if(m_duration < 0)
                                    {
                                        m_duration = UnityAudioPlayerController.instance.GetTimeDuration(m_id);
                                        return m_duration;
                                    }
                                    else
                                    {
                                        return m_duration;  
                                    }
             
                            } }
        /// <summary>
        /// The inverse sampling rate is computed on the first read, with 0 meaning not yet
        /// computed. 88200 samples at 44100 Hz give 2 seconds. The setter seeks in seconds.
        /// </summary>
        public float Time { 
            get 
            { 
                if(m_inverseSamplingRate == 0)
                {
                    m_inverseSamplingRate = 1f/ UnityAudioPlayerController.instance.GetSamplingRate(m_id);
                }
                
                return UnityAudioPlayerController.instance.GetTimeAsSamples(m_id) * m_inverseSamplingRate;
                      
            }
            set
            {
                    UnityAudioPlayerController.instance.SetTimeAsSeconds(m_id, value);            
            }
        }
        public bool IsReadyToPlay { get { return m_loaded; } set { m_loaded = value; } }
    }
}
