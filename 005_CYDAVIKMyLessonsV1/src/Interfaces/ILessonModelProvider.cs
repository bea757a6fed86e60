using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    /// <summary>
    /// Lesson groups shown by the pooled list; Add appends in display order.
    /// </summary>
    public interface ILessonModelProvider<T> : IPooledScrollRectDataModelProvider<T> where T : IPooledScrollRectDataModel
    {
        void Add(T model);
    }
}
