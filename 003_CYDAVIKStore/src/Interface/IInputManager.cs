/*
 * Tracks an input process by string key: set it, release it, read the current key, or make a
 * boolean IsProcess check.
 */
namespace CYDAVIK.Store.Interface
{
    public interface IInputManager
    {
        string ProcessGet();
        bool IsProcess();
        void ProcessRelease( string process_key ) ;
        void ProcessSet( string process_key );
        void CleanUp();
    }
}
