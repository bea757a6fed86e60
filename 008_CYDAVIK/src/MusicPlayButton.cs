/*
 * Holds one song entry for a song button and shows the song's name. SongButtonsView reads
 * MusicEntry back from the pressed button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class MusicPlayButton : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_text;

	[SerializeField]
	private Button m_button;

	private JsonSongInfo m_musicEntry;

	public JsonSongInfo MusicEntry
	{
		get { return m_musicEntry; }
	}

	public void LoadMusicEntry(JsonSongInfo musicEntry)
	{

        if (m_text != null && musicEntry != null)
        {
            m_text.text = musicEntry.name;
        }
        else
        {
			Debug.LogErrorFormat("m_text is {0}, musicEntry is {1}", m_text, musicEntry);
		}

		// The entry is stored after the error is logged, even when it is null or the label is
		// missing.
		m_musicEntry = musicEntry;
	}
}
