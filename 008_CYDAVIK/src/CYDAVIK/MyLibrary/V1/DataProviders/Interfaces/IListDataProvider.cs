using System.Collections.Generic;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1.DataProviders.Interfaces
{
    /// <summary>
    /// A list of models that a pooled scroll rect can show; items are added and read through the list.
    /// </summary>
    public interface IListDataProvider<T> : IList<T>, IPooledScrollRectDataModelProvider<T>
      where T : IPooledScrollRectDataModel
    {
    }
}
