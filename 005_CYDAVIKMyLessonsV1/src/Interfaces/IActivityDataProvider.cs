using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    /// <summary>
    /// Activities of one lesson group shown by its pooled row; Add appends in display order.
    /// </summary>
    public interface IActivityDataProvider<T> : IPooledScrollRectDataModelProvider<T> where T : IPooledScrollRectDataModel
    {
        void Add(T model);
    }
}
