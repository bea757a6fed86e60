/*
 * Wraps a single audio path used by IGeneralCategoryInfo entries.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    public interface IGeneralAudioInfo
    {
        string Path { get; }
    }
}
