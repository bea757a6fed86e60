/*
 * Supplies the item count a pooled scroll list is sized by; the generic form also returns the
 * typed model at a given index.
 */
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
namespace CYDAVIK.UIServices.V1.Interfaces.Components.PooledScrollRect
{
    public interface IPooledScrollRectDataModelProvider 
    {
        int NumItems { get; }
    }

    public interface IPooledScrollRectDataModelProvider<TModel> : IPooledScrollRectDataModelProvider where TModel : IPooledScrollRectDataModel
    {
        TModel GetModel(int index);
    }
}
