/*
 * A List<T> that also acts as an IListDataProvider<T>. NumItems returns Count and GetModel uses
 * the indexer, so an index outside 0..Count-1 throws just as it does for List<T>.
 */
using System.Collections.Generic;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1.DataProviders
{
    public class ListDataProvider<T> : List<T>, IListDataProvider<T>
      where T : IPooledScrollRectDataModel
    {
        public int NumItems
        {
            get
            {
                return Count;
            }
        }

        public T GetModel(int index)
        {
            return this[index];
        }
    }

}
