namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// How a web service request is sent; the value is passed where the wrapper takes its attempt
    /// count, so a POST is tried once.
    /// </summary>
    public enum WebServicesRequestMethod
    {
        GET = 0,
        POST = 1
    }
}
