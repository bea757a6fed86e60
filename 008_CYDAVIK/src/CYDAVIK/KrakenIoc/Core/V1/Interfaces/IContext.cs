namespace CYDAVIK.KrakenIoc.Core.V1.Interfaces
{
    /// <summary>
    /// A scope that owns one container; Context.GetContext(Type) hands contexts out by this
    /// interface.
    /// </summary>
    public interface IContext
    {
        IContainer Container { get; }
    }
}
