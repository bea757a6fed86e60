using UnityEngine;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    /// <summary>
    /// Fills a pooled activity object (whose controller the lesson row created on instantiation)
    /// with the activity at the given index.
    /// </summary>
    public class ActivityItemMutator : IActivityItemMutator
    {
        private IActivityDataProvider<IActivityModel> _dataProvider;

        public void SetDataProvider(IActivityDataProvider<IActivityModel> dataProvider)
        {
            _dataProvider = dataProvider;
        }

        public bool MutateItem(GameObject item, int index)
        {
            var controller = item.GetComponent<IActivityViewController>();
            if (controller == null || _dataProvider == null || index < 0 || index >= _dataProvider.NumItems)
            {
                return false;
            }
            controller.SetModel(_dataProvider.GetModel(index));
            return true;
        }
    }
}
