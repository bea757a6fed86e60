/*
 * A component that plays one sound, named by Id, on the shared UnityAudioPlayerController
 * instance. Play and Pause set a local flag and then forward the call, so IsPlaying reflects only
 * calls made here. Time reads or sets the playback position in seconds.
 */
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    using System;
    using CYDAVIK.UnityAudio.V1;
    public class AnimationAudioInfo:MonoBehaviour
    {
        public String Id { get; set; }
        
        private bool m_isPlaying = false;
        
        public bool IsPlaying { get { return m_isPlaying;} }

        public void Play()
        {
            m_isPlaying = true;
            UnityAudioPlayerController.instance.PlaySoundById(Id);
        }
        
        public void Pause()
        {
            m_isPlaying = false;
            UnityAudioPlayerController.instance.PauseSound(Id);
        }

        public float Time
        {
            get{ return UnityAudioPlayerController.instance.GetTimeAsSeconds(Id);}
            set{ UnityAudioPlayerController.instance.SetTimeAsSeconds(Id, value);
            }
        }
    }
}
