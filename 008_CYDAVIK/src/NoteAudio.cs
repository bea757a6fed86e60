/// <summary>
/// Holds one sound id and returns it unchanged on every request.
/// </summary>
public class NoteAudio
{
    private string m_soundId;
    public NoteAudio(string soundId)
    {
        m_soundId = soundId;
    }

    public string GetAvailableSoundId()
    {
        return m_soundId;
    }
}
