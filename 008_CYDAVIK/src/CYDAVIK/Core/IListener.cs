namespace CYDAVIK.Core
{
    /// <summary>
    /// Marker shared by the listener interfaces of the app's message systems (Synapse commands and
    /// MonoMVC output commands).
    /// </summary>
    public interface IListener
    {
    }
}
