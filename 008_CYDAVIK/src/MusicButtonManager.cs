using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

/// <summary>
/// Fills the song buttons, cloning the last one when there are more songs than buttons.
/// </summary>
public class MusicButtonManager : MonoBehaviour
{
	[SerializeField]
	private GameObject m_contentParent;

	private List<MusicPlayButton> m_musicButtons;

	public void Initialize(List<JsonSongInfo> songInfoList)
	{
		m_musicButtons = new List<MusicPlayButton>(m_contentParent.GetComponentsInChildren<MusicPlayButton>(true));
		// Requires at least one child button; the first is re-enabled so it can serve as a clone
		// template.
		m_musicButtons[0].gameObject.SetActive(true);

		int i = 0;
		foreach (var songJsonInfo in songInfoList)
		{
			// Growth is one at a time, so i equals Count exactly when a new button is needed.
			if (i == m_musicButtons.Count)
			{
				// Duplicate the last button to have the right prefab format and layout composition
				MusicPlayButton newButton = Instantiate(m_musicButtons[i - 1]);
				newButton.gameObject.name = "SongButton";

				newButton.transform.SetParent( m_contentParent.transform );
		        newButton.transform.localPosition = Vector3.zero;
				newButton.transform.localScale = Vector3.one;
				

				m_musicButtons.Add(newButton.GetComponent<MusicPlayButton>());
			}
			
			m_musicButtons[i].gameObject.SetActive(true);
			m_musicButtons[i].LoadMusicEntry(songJsonInfo);
			
			i++;
		}
		
		//Disable the rest of the buttons. We need enough ones for the largest amount included
		for (int j = i; j < m_musicButtons.Count; j++)
		{		
			m_musicButtons[j].gameObject.SetActive(false);
		}

		// Button listeners are wired only after every button exists.
		GetComponent<SongButtonsView>().Initialize();
	}
}
