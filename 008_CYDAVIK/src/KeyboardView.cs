/*
 * Plays piano notes when keys are pressed. Start adds a pointer-down trigger to every child
 * UIKeyButton. A press builds a key such as "Note_c" from the button's note and looks up its
 * NoteAudio in the KeyboardModel that NotesLoader filled. It then stops AudioPlayer and plays the
 * returned sound id through the shared audio controller. The first press during the view's
 * lifetime also logs a one-time interaction event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using CYDAVIK.UnityAudio.V1;
using TMPro;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;

public class KeyboardView : BindedObject, IMonoListener<PlayNoteOC>
{
    private readonly string NOTE_PREFIX = "Note_";
	
	public AudioSource m_audioSource;

	public TextMeshProUGUI m_tunesLabel;
	
	protected MarketLocation m_location;
    protected Language m_language;
	
	public NotesLoader m_NotesLoader;
   
    private bool m_HasKeyboardInteractYet = false;
    
	public void Start()
	{
		SubcribeButons();
		LocalizeTunesLabel();

	}
	
	private class KeyButtonInfo
	{
		public UIKeyButton KeyButton;
		public Button Button;
	}

	public float HandleOC(PlayNoteOC command)
	{
		PlayNote(command.SoundId);
		return 0.0f;
	}

    [BindedHandlerForButton("KeyButton")]
    public void KeyButtonPressed()
    {
		string noteName = EventSystem.current.currentSelectedGameObject.GetComponent<UIKeyButton>().m_note;
		// For example, m_note "C4" gives "Note_c4", so the dictionary keys must use this prefix
		// and be lower case.
		string keyName = NOTE_PREFIX + noteName.ToLower();
        SaveToAnalysic();

		NoteAudio noteAudio = null;
		// m_NotesLoader.KeyboardModel must already be assigned and filled; a missing key or a null
		// entry only logs an error.
		if(m_NotesLoader.KeyboardModel.SoundNotes.TryGetValue(keyName, out noteAudio))
		{
			if(noteAudio != null)
			{
				PlayNote(noteAudio.GetAvailableSoundId());
			}
			else
			{
				Debug.LogError("Error on retrieving note audio from dictionary. Key name: " + keyName);
			}
		}
		else
		{
			Debug.LogError("No key with name "+keyName+" was found in the sound notes dictionary.");
		}
    }

    private void SaveToAnalysic()
    {
        // The flag makes the interaction event fire at most once per view instance.
        if (!m_HasKeyboardInteractYet)
        {
            m_HasKeyboardInteractYet = true;
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("keyboardInteraction"));
        }
    }
    
	private void PlayNote(string id)
	{
		// A null id plays nothing and sends no analytics.
		if(id != null)
		{
            AudioPlayer.Instance.Stop();
            UnityAudioPlayerController.instance.PlaySoundById(id);
			
			SendPlayNoteAnalytics();
		}
	}
    
	private void SendPlayNoteAnalytics()
	{

	}
	
	private void PlayNote(AudioClip audioClip)
	{

		AudioPlayer.Instance.Stop();
		
    	m_audioSource.PlayOneShot(audioClip);

		m_audioSource.spatialBlend = 0.0f;
		m_audioSource.spatialBlend = 0.0f;
	}

	private void SubcribeButons()
	{
		UIKeyButton[] keyButtons = transform.GetComponentsInChildren<UIKeyButton>();
		
		foreach ( UIKeyButton keyButton in keyButtons) 
		{
			// A new EventTrigger is added to each key, so the press fires on pointer down instead
			// of waiting for a Button click.
			EventTrigger trigger = keyButton.gameObject.AddComponent<EventTrigger>();
			
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback.AddListener( (bed) => {KeyButtonPressed();} );
			trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			trigger.triggers.Add(entry);
			
			trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
			trigger.triggers.Add(entry);

		}
	}

	private void LocalizeTunesLabel()
	{
		// Only m_location and m_language are filled here.
		MarketAndLanguage.Initialize(out m_location, out m_language);
	}
}
