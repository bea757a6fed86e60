/*
 * Two Synapse command payloads: one carries an int video id and a path-id string, the other a long
 * game result id.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1;

public class VideoAppCallStartSC : SynapseCommand
{
	public int m_videoId;
	public string m_pathIdStr;

	public VideoAppCallStartSC(int inVideoId, string inPathIdStr)
	{
		m_videoId = inVideoId;
		m_pathIdStr = inPathIdStr;
	}
}

public class VideoAppCallEndSC : SynapseCommand
{
	public long m_gameResultId;

	public VideoAppCallEndSC(long inGameResultId)
	{
		m_gameResultId = inGameResultId;
	}
}
