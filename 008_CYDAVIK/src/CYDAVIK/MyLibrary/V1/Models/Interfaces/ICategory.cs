/*
 * Category with key, label, icon path and rollover audio path, populated from an ICategoryKeyInfo.
 */
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models.Interfaces
{
    public interface ICategory
    {
        string CategoryKey   { get; }
        string Label         { get; }
        string IconPath      { get; }
        string RolloverAudioPath   { get; }

        void Populate(ICategoryKeyInfo categoryKeyInfo);
    }
}
