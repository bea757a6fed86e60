namespace CYDAVIK.KrakenIoc.Core.V1.Interfaces
{
    /// <summary>
    /// Marks a message that an ICommandDispatcher carries to its listeners.
    /// </summary>
    public interface ICommand
    {
    }
}
