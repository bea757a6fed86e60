using System;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Client of the homepage endpoints.
    /// </summary>
    public static class Homepage
    {
        private const string BUILD_PARENT_ENDPOINT = "homepage_build_parent";

        /// <summary>
        /// The parent homepage: carousel, notifications and children.
        /// </summary>
        public static void BuildParent(Action<Models.Homepage.BuildParent> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null)
        {
            EndpointRequest.Send(BUILD_PARENT_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator, onFailure, onTimeout);
        }
    }
}
