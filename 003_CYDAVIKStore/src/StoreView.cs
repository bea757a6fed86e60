/*
 * Store view with no members beyond an empty constructor.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store
{
    public class StoreView : IStoreView
    {
        public StoreView()
        {
        }
    }
}
