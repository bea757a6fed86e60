namespace CYDAVIK.KrakenIoc.Core.V1.Interfaces
{
    /// <summary>
    /// What Bind returns: To names the class built for the bound type, AsSingleton keeps the first
    /// instance for every later resolve. Without AsSingleton each resolve builds a new instance.
    /// </summary>
    public interface IBinding
    {
        IBinding To<TImplementation>();

        void AsSingleton();
    }
}
