/*
 * Pooled scroll item mutator for lesson cards. LessonsListViewController repoints its provider
 * each time the filter switches between current and completed lessons.
 */
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonGroupItemMutator : IPooledScrollRectItemMutator
    {
        void SetDataProvider(ILessonModelProvider<ILessonGroupModel> dataProvider);
    }
}
