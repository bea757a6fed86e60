/*
 * Output command carrying the chosen song entry to SongButtonsView, which preloads and plays it.
 * Execute itself does nothing and returns zero.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class PlayTuneOC : OutputCommand
{
	private JsonSongInfo m_musicEntry; 
    
	public PlayTuneOC(JsonSongInfo musicEntry)
    {
		m_musicEntry = musicEntry;
    }

	public JsonSongInfo MusicEntry
	{
		get { return m_musicEntry; }
    }

    protected override float Execute(View view)
    {
		return 0.0f;
    }
}
