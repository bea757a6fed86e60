/*
 * A SynapseCommand carrying a finished video's id, a replay flag and the fraction watched, which
 * defaults to 1.0. m_parameters stays null and m_cid stays empty unless set after construction.
 */
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;

namespace CYDAVIK.Video.V1
{
    public class VideoEndSC : SynapseCommand
    {
        public long m_id;
        public bool m_playedAgain;

        public Dictionary<string, string> m_parameters;
        public float m_percentWatched = 1.0f;
        public string m_cid = string.Empty;

        public VideoEndSC(long id, bool playAgain = false, float percentWatched = 1.0f)
        {
            m_id = id;
            m_percentWatched = percentWatched;
            m_playedAgain = playAgain;
        }
    }
}
