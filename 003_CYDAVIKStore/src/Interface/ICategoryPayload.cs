namespace CYDAVIK.Store.Interface
{
    /// <summary>
    /// Marker for the payload a category is built from.
    /// </summary>
    public interface ICategoryPayload
    {
    }
}
