namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Web provider the stores bind: server calls plus cancellable CDN asset requests.
    /// </summary>
    public interface IStoreWebServicesProvider : IWebServicesProviderWithCancel
    {
    }
}
