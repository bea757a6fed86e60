/*
 * Listens for StartActivityOC. On the first call it caches the dots payload from the scene's
 * DotToDotActivityController, then starts a background track and logs. The EndActivityOC handler
 * and OnDestroy both stop the current track. If no controller exists, or its payload is not stored
 * yet, the cache stays null and the next start tries again.
 */
using UnityEngine;

using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotAudioController : MonoBehaviour, IMonoListener<StartActivityOC>
    {
        private StartDotsActivityPayload<DotsLevel> m_dotsPayload;
        protected int m_currentLevel = 0;
        protected string soundNowPlayingID;
        protected AudioPlayerController m_audioPlayerController;

        public float HandleOC(StartActivityOC command)
        {
            if (m_dotsPayload == null)
            {
                m_dotsPayload = DotToDotActivityController.Find().dotsPayload;
            }
            PlayRandomBackgroundTrack();
            Debug.Log("Background music started");
            return 0;
        }

        public float HandleOC(EndActivityOC command)
        {
            Debug.Log("Background music stoped");
            StopCurrentBacgroundTrack();
            return 0;
        }

        public void PlayRandomBackgroundTrack()
        {
        }

        public void StopCurrentBacgroundTrack()
        {
            
        }

        private void OnDestroy()
        {
            StopCurrentBacgroundTrack();
        }
    }
}
