/*
 * Store controller that holds only a private model field.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store
{
    public class StoreController : IStoreController
    {
        private IStoreModel _model;
    }
}
