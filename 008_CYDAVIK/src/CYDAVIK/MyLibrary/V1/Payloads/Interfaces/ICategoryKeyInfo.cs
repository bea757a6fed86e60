/*
 * Display metadata for a category identified by CategoryKey, including its rollover audio path.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    public interface ICategoryKeyInfo
    {
		string Label { get; }
        string Icon { get; }
        string CategoryKey { get; }
        string RolloverAudioPath { get; }
    }
}
