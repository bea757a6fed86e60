namespace CYDAVIK.IOC.V1.WebServices
{
    /// <summary>
    /// How many times a request is tried, passed as the attempts argument of the web services.
    /// MULTIPLE_TIMES is the wrappers' own default of two attempts.
    /// </summary>
    public enum WebRequestAttempts
    {
        MULTIPLE_TIMES = 2
    }
}
