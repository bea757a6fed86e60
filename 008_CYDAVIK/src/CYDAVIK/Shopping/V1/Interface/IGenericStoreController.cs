using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Store screen controller, created by the view factory on the store's root object.
    /// </summary>
    public interface IGenericStoreController : IViewController, IStoreController
    {
    }
}
