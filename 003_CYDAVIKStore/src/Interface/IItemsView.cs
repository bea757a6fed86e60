namespace CYDAVIK.Store.Interface
{
    /// <summary>
    /// Marker for an item list view; the shop views add their own members.
    /// </summary>
    public interface IItemsView
    {
    }
}
