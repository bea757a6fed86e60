namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Kinds of web request of the parent pages, as the number of attempts passed to the request.
    /// A rapid-response request (user switch, family info) is tried once, without retry.
    /// </summary>
    public enum RequestTypes
    {
        RAPID_RESPONSE = 1
    }
}
