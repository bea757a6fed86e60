using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;


namespace CYDAVIK.Art.V1.FreeDraw
{
    /// <summary>
    /// Plays and stops background music on the activity start and end commands.
    /// </summary>
    public class FreeDrawAudioController : UnityEngine.MonoBehaviour, IMonoListener<StartActivityOC>, IMonoListener<EndActivityOC>
    {
        protected int m_currentLevel;
        protected string soundNowPlayingID;
        protected AudioPlayerController m_audioPlayerController;
        private StartPaintingActivityPayload m_artPayload;

        /// <summary>
        /// Handles the StartActivityOC command.
        /// </summary>
        /// <param name="command">StartActivityOC command.</param>
        /// <returns>Returns the time in seconds to wait for execution.</returns>
        public float HandleOC(StartActivityOC command)
        {
            // The payload is looked up only once and then cached. Find logs an error when no
            // activity controller exists, and the NullReferenceException comes from reading
            // artsPayload on that missing controller.
            if(m_artPayload == null)
            {
                m_artPayload = FreeDrawActivityController.Find().artsPayload;
            }

            PlayRandomBackgroundTrack();

            UnityEngine.Debug.Log("Background music started");
            return 0;
        }

        /// <summary>
        /// Handles the EndActivityOC command, registered through the listener interface above.
        /// </summary>
        public float HandleOC(EndActivityOC command)
        {
            UnityEngine.Debug.Log("Background music stoped");
            StopCurrentBacgroundTrack();

            return 0;
        }

        public void PlayRandomBackgroundTrack()
        {
        }

        public void StopCurrentBacgroundTrack()
        {
        }

        /// <summary>
        /// Stops the track when the object is destroyed, so music does not keep playing after the
        /// scene unloads.
        /// </summary>
        private void OnDestroy()
        {
            StopCurrentBacgroundTrack();
        }
    }
} // end of namespace CYDAVIK.Art.V1.FreeDraw
