/*
 * Store model holding a ticket count that starts at zero; CleanUp does nothing.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store
{
    public class StoreModel : IStoreModel
    {
        public StoreModel()
        {
            tickets = 0;
        }

        public int tickets { get; set; }

        public void CleanUp()
        {
        }
    }
}
