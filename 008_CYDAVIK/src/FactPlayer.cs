/*
 * Plays the current animal's spoken facts one at a time and shows each fact's text through
 * UIFactPlayer. InitFactPlayer starts at fact 0, and GoToFact steps forward or back with
 * wrap-around. Loading a fact loads its clip from Resources and calls back at once, which starts
 * playback with PlayOneShot. After that, the play/pause toggle pauses and unpauses the
 * AudioSource. The clip path is built from the current animal's name on AnimalPageManager and the
 * fact index.
 */
using UnityEngine;

public class FactPlayer : MonoBehaviour
{
	[SerializeField] AudioSource m_factPlayerAudioSource;
	[SerializeField] UIFactPlayer m_factPlayerUIManager;

	/// <summary>
	/// Set in Awake; the last FactPlayer to wake is the one that all the button handlers reach.
	/// </summary>
	public static FactPlayer instance;

	private Fact[] m_animalFacts {get;set;}
	private int m_currentFactIndex; 
	private AudioClip m_currentAudioClip;
	protected string m_currentText;

	private bool  m_isFactAudioLoaded;

	delegate void onAudioLoadedDelegate();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The array must have at least one fact, because index 0 is read right away.
	/// </summary>
	public void InitFactPlayer(Fact[] facts)
	{
		m_currentFactIndex = 0;
		m_animalFacts = facts;
		// The audio starts playing during this call, before the text is set on the next line.
		LoadFact(m_animalFacts[m_currentFactIndex], OnFactAudioLoaded);
		SetFactText(m_animalFacts[m_currentFactIndex].m_text);
	}

	public void OnPlayPauseButtonClick()
	{
		Debug.Log("onPlayPAUSE;");
		if(IsPlaying())
		{
			Pause();
		}
		else
		{
			Play();
		}
	}

	public void Play(bool isFirstTime = false)
	{
		if(isFirstTime)
		{
			// PlayOneShot plays the clip from its start, without regard to any paused state.
			m_factPlayerAudioSource.PlayOneShot(m_currentAudioClip);
		}
		else
		{
			// Resumes the paused AudioSource; this branch expects audio that was started earlier
			// and then paused.
			m_factPlayerAudioSource.UnPause();
		}
		
		m_factPlayerUIManager.SetPlayPauseButtonSprite (IsPlaying ());
	}

	public void Pause()
	{		
		if(IsPlaying())
		{
			m_factPlayerAudioSource.Pause();
			m_factPlayerUIManager.SetPlayPauseButtonSprite (IsPlaying ());
		}
	}

	private void LoadFact( Fact fact , onAudioLoadedDelegate onAudioLoadedCallback)
	{
		// The fact argument is used only for its text; the clip comes from the animal name and the
		// current index.
		m_currentAudioClip = LoadLocalAsset(AnimalPageManager.instance.m_currentAnimal.m_name, m_currentFactIndex);
		m_factPlayerAudioSource.clip = m_currentAudioClip;
        m_currentText = fact.m_text;
        // The callback runs at once, with no waiting, since Resources.Load returns the clip
        // directly.
        onAudioLoadedCallback();
    }

    public void OnFactPlayerCloseButtonClicked()
    {

    }

    private void OnFactAudioLoaded()
    {
		Play(true);
    }

    public void GoToFact(bool isNext)
    {
		Debug.Log("GoToFact");
		if (IsPlaying ()) 
		{
			// Playback is paused before switching facts; the new clip then starts with
			// PlayOneShot.
			Pause();
		}

		if (isNext) 
		{
			m_currentFactIndex ++;
			// With 4 facts, moving forward from index 3 goes back to 0.
			if(m_currentFactIndex > m_animalFacts.Length - 1)
			{
				m_currentFactIndex  = 0;
			}
		}
		else
		{
			m_currentFactIndex --;
			// With 4 facts, moving back from index 0 goes to index 3.
			if(m_currentFactIndex < 0)
			{
				m_currentFactIndex = m_animalFacts.Length - 1;
			}
		}

        LoadFact(m_animalFacts[m_currentFactIndex], OnFactAudioLoaded);
        SetFactText(m_animalFacts[m_currentFactIndex].m_text);
	}

    private void SetFactText( string text)
	{
		m_factPlayerUIManager.SetFactText(text);
	}

    #region private methods

    private AudioClip LoadFactAudio(string audioPath = "")
    {
        return LoadLocalAsset( AnimalPageManager.instance.m_currentAnimal.m_name , m_currentFactIndex);
    }

    public bool IsPlaying()
    {
		return m_factPlayerAudioSource.isPlaying;
	}

	private AudioClip LoadLocalAsset( string animal , int id)
	{
		// The Resources path is "facts/" plus the animal name and index, for example facts/lion2
		// for a lion's third fact.
		AudioClip audio = Resources.Load<AudioClip>("facts/" + animal + id);
		Debug.Log(animal + id);
		return audio;
    }
    #endregion
}
