/*
 * Shows the fact text and swaps the play button's sprite between its own sprite and the pause
 * button's sprite, depending on FactPlayer's playing state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFactPlayer : MonoBehaviour
{
	[SerializeField] UnityEngine.UI.Text	m_factText;
	[SerializeField] UnityEngine.UI.Button	m_playButton;
	[SerializeField] UnityEngine.UI.Button	m_pauseButton;

	Sprite m_pauseSprite;
	Sprite m_playSprite;

	void Start()
	{		
		// Each button's starting sprite is saved so it can be swapped onto the play button later.
		m_pauseSprite = m_pauseButton.image.sprite;
		m_playSprite = m_playButton.image.sprite;
	}
		
	public void SetPlayPauseButtonSprite( bool isPlaying)
	{
		// The argument is ignored; the state is read from FactPlayer.instance, so FactPlayer must
		// exist before this is called.
		if(FactPlayer.instance.IsPlaying())
		{
			m_playButton.image.sprite = m_pauseSprite;
		}
		else
		{
			m_playButton.image.sprite = m_playSprite;
		}

	}

	public void SetFactText( string text )
	{
		m_factText.text = text;
	}
}
