using UnityEngine;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// Fills a pooled lesson row (whose controller the list created on instantiation) with the
    /// lesson at the given index.
    /// </summary>
    public class LessonGroupItemMutator : ILessonGroupItemMutator
    {
        private ILessonModelProvider<ILessonGroupModel> _dataProvider;

        public void SetDataProvider(ILessonModelProvider<ILessonGroupModel> dataProvider)
        {
            _dataProvider = dataProvider;
        }

        public bool MutateItem(GameObject item, int index)
        {
            var controller = item.GetComponent<ILessonGroupViewController>();
            if (controller == null || _dataProvider == null || index < 0 || index >= _dataProvider.NumItems)
            {
                return false;
            }
            controller.SetModel(_dataProvider.GetModel(index));
            return true;
        }
    }
}
