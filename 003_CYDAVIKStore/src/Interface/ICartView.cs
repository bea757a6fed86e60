namespace CYDAVIK.Store.Interface
{
    /// <summary>
    /// Marker for a cart view; the shop views add their own members.
    /// </summary>
    public interface ICartView
    {
    }
}
