using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    /// <summary>
    /// Item list controller, created by the view factory on the store's items object.
    /// </summary>
    public interface IGenericItemsController : IViewController, IItemsController
    {
    }
}
