using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// Response of get_navigation_build; success and payload come from the base.
    /// </summary>
    public class SubjectPagesCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T> where T : Payload
    {
    }
}
