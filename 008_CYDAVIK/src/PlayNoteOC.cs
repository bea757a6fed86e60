/*
 * Output command carrying a sound id and a clip to PlayNoteOC listeners; KeyboardView uses only
 * SoundId. Execute does nothing and returns zero.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class PlayNoteOC : OutputCommand
{
	private string m_soundId;
	private AudioClip m_audioClip;
    
    public PlayNoteOC(string soundId, AudioClip audioClip)
    {
		m_soundId = soundId;
		m_audioClip = audioClip;
    }
	
	public string SoundId
	{
		get { return m_soundId; }
    }
    
	public AudioClip AudioClip
	{
		get { return m_audioClip; }
    }

    protected override float Execute(View view)
    {
		return 0.0f;
    }

}
