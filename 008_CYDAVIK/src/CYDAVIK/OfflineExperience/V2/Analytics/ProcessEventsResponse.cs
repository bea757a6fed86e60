using CYDAVIK.WebServices.V1;

namespace CYDAVIK.OfflineExperience.V2.Analytics
{
    /// <summary>
    /// Response body of the call that sends the queued offline events; nothing in it is read.
    /// </summary>
    public class ProcessEventsResponse : WebServicesResponse
    {
    }
}
