namespace CYDAVIK.Store.Interface
{
    /// <summary>
    /// Marker for a store controller.
    /// </summary>
    public interface IStoreController
    {
    }
}
