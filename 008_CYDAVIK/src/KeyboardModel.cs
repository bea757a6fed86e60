/*
 * Holds the note lookups that NotesLoader fills and KeyboardView reads. SoundNotes maps each key
 * name to its NoteAudio. The setters store the caller's dictionaries by reference.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;

public class KeyboardModel : Model
{
    private Dictionary<string, NoteAudio> m_soundNotes;
	private Dictionary<string, AudioClip> m_soundNotesEditor;

	public Dictionary<string, NoteAudio> SoundNotes
	{
		get { return m_soundNotes; }
		set { m_soundNotes = value; }
	}
	
	public Dictionary<string, AudioClip> SoundNotesEditor
	{
		get { return m_soundNotesEditor; }
		set { m_soundNotesEditor = value; }
	}
}
