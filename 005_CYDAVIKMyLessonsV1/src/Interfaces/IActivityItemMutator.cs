/*
 * Pooled scroll item mutator for activity rows, which is given the activity model provider it
 * reads from through SetDataProvider.
 */
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityItemMutator : IPooledScrollRectItemMutator
    {
        void SetDataProvider(IActivityDataProvider<IActivityModel> dataProvider);
    }
}
