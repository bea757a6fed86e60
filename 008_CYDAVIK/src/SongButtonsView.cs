/*
 * Turns song button presses into playback. A press reads the MusicEntry from the selected
 * MusicPlayButton, logs a click id and sends a PlayTuneIC. The resulting PlayTuneOC preloads the
 * song audio under the song's name. On success, the preload callback hands the song's notes to the
 * highlight player and plays the song. m_curNotes carries the notes from the preload call to its
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;
using System;

public class SongButtonsView : BindedObject, IMonoListener<PlayTuneOC>, ITrackableItem
{

	private JsonNote[] m_curNotes;

    public AnalyticsEventTypeEnum eventType
    {
        get
        {
            return AnalyticsEventTypeEnum.CLICK;
        }
    }

    public string analyticsId
    {
        get; set;
    }

    /// <summary>
    /// MusicButtonManager calls this after it has activated and filled the song buttons.
    /// </summary>
    public void Initialize()
	{
		SubcribeButons();
	}
	#region IMonoListener

	public float HandleOC(PlayTuneOC command)
	{
		PlayTuneWithAudioCore(command.MusicEntry);

	    return 0.0f;
	}
	#endregion

	#region IMessage

	[BindedHandlerForButton("SongButton")]
	public void SongButtonPressed()
	{
		JsonSongInfo musicEntry = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<MusicPlayButton>().MusicEntry;
       
		HandleAnalytics(musicEntry);
       
		Facade.instance.Run(new PlayTuneIC(musicEntry));
    }
    #endregion

    /// <summary>
    /// The notes are stored before preloading because OnPlaySound only receives the sound id.
    /// </summary>
    private void PlayTuneWithAudioCore(JsonSongInfo songInfo)
    {
        m_curNotes = songInfo.notes;
        UnityAudioPlayerController.instance.PreloadSound(songInfo.musicPath, songInfo.name, OnPlaySound);
    }

    private void HandleAnalytics(JsonSongInfo info) {

        if(!string.IsNullOrEmpty(Keyboard.CURRENT_GATE_KEY))
        {
			
          if (Keyboard.CURRENT_GATE_KEY.Contains("zhs") || Keyboard.CURRENT_GATE_KEY.Contains("ja"))
          {
              // The song name is lowercased into the id, so "Twinkle" ends the id with
              // "keyboard:twinkle". The zhs/ja branch and the default branch give identical ids.
              analyticsId = "native subject hub:native music and songs:keyboard:" + info.name.ToLower();
          }
          else if (Keyboard.CURRENT_GATE_KEY.Contains("-fi-"))
          {
              analyticsId = "native subject hub:native first grade art and music:keyboard:" + info.name.ToLower();
          }
          else
          {
              analyticsId = "native subject hub:native music and songs:keyboard:" + info.name.ToLower();
          }

          TrackAnalyticsEvent();
        }
    }

    private void OnPlaySound(bool success, string id)
    {
        if(success)
        {
            // The notes are used once and then cleared, so a later success callback without a new
            // tune plays without setting up the highlights again.
            if (m_curNotes != null)
            {
                AudioPlayer.Instance.m_highlightPlayer.Initialize(m_curNotes);
                m_curNotes = null;
            }
			AudioPlayer.Instance.PlayWithCore(id);
        }
    }

    public void TrackAnalyticsEvent()
    {
        AnalyticsReceiver.instance.LogClickEvent(analyticsId);
    }
    
    /// <summary>
    /// The interface's Track does nothing here; TrackAnalyticsEvent does the logging.
    /// </summary>
    public void Track(){}
}
