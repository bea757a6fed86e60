/*
 * Defines two Synapse commands: one that carries an activity id, a video path and the lyrics for
 * that video, and one with no fields, where the type alone is the message.
 */
using CYDAVIK.Video.V1;

namespace CYDAVIK.Core.Synapse.V1
{
    //------------ START Video Commands ---------//
    public class OfflineActivityVideoBeginSC : SynapseCommand
    {
        /// <summary>
        /// Stores the three values as given. None is checked, so a null path or null lyrics passes
        /// through to whoever handles the command.
        /// </summary>
        public OfflineActivityVideoBeginSC(int activityId, string videoPath, MusicVideoLyrics lyrics)
        {
            ActivityId = activityId;
            VideoPath = videoPath;
            Lyrics = lyrics;
        }

        public int ActivityId { get; set; }
        public string VideoPath { get; set; }
        public MusicVideoLyrics Lyrics { get; set; }
    }
    //------------ END Video Commands ---------//
}

namespace CYDAVIK.OfflineExperience.Synapse.V1
{
    //------------ START Content Download Commands ---------//
    public class OfflineContentDownloaderRestartSC : CYDAVIK.Core.Synapse.V1.SynapseCommand
    {
    }
    //------------ END Content Download Commands ---------//
}
