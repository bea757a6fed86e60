/*
 * Holds one category button's key, label, icon path and rollover audio path, copied from a
 * category key payload by Populate; LibraryModel.SetCategories resolves and fills one of these for
 * each listed key.
 */
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models
{
    public class Category : ICategory
    {
        public string CategoryKey { get; private set; }

        public string Label { get; private set; }

        public string IconPath { get; private set; }

        public string RolloverAudioPath { get; private set; }

        public void Populate(ICategoryKeyInfo categoryKeyInfo)
        {
            CategoryKey = categoryKeyInfo.CategoryKey;
            Label = categoryKeyInfo.Label;
            IconPath = categoryKeyInfo.Icon;
            RolloverAudioPath = categoryKeyInfo.RolloverAudioPath;
        }
    }
}
