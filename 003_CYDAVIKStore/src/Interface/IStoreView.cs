namespace CYDAVIK.Store.Interface
{
    /// <summary>
    /// Marker for a store screen view; the shop views add their own members.
    /// </summary>
    public interface IStoreView
    {
    }
}
