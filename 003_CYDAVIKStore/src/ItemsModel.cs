/*
 * Items model with no state; its constructor and CleanUp do nothing.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store
{
    public class ItemsModel : IItemsModel
    {
        public ItemsModel()
        {
        }

        public void CleanUp()
        {
        }
    }
}
