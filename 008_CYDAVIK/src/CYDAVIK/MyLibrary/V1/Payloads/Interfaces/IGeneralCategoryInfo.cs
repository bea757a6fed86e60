/*
 * Holds two audio entries, AllAudio and CategoryAudio, carried by the library and category
 * payloads.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    public interface IGeneralCategoryInfo
    {
        IGeneralAudioInfo AllAudio { get; }
        IGeneralAudioInfo CategoryAudio { get; }
    }
}
