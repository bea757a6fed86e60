/*
 * Items model contract with a single CleanUp method.
 */
namespace CYDAVIK.Store.Interface {
    public interface IItemsModel {
        void CleanUp ();
    }
 
}
