/*
 * Creates modal data objects of any type T that implements IModalData.
 */
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreModalDataFactory
    {
        T Create<T>() where T : IModalData;

        void CleanUp();
    }
}
