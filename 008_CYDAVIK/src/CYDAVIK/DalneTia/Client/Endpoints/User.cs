/*
 * Sends each user request through EndpointRequest.Send under a fixed endpoint name, packing its
 * arguments positionally into an object array, so the typed reply reaches the callback and any
 * failure reaches the error callback as an IEndpointError. Only GetFamilyInfo forwards the
 * onFailure and onTimeout actions; the three timer methods don't pass them on.
 */
using System;
using CYDAVIK.DalneTia.Models.User;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Client of the user endpoints: the family and the play-time timer.
    /// </summary>
    public static class User
    {
        /// <summary>
        /// These strings are the endpoint names sent to the server, so renaming one sends the call
        /// to another endpoint.
        /// </summary>
        private const string GET_FAMILY_INFO_ENDPOINT = "user_get_family_info";
        private const string GET_USER_TIMER_ACTIVITY_ENDPOINT = "user_get_timer_activity";
        private const string UPDATE_USER_TIMER_ACTIVITY_ENDPOINT = "user_update_timer_activity";
        private const string EXTEND_USER_TIMER_ACTIVITY_ENDPOINT = "user_extend_timer_activity";

        public static void GetFamilyInfo(Action<GetFamilyInfo> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null)
        {
            // Null is sent as the argument array, since this request takes no parameters.
            EndpointRequest.Send(GET_FAMILY_INFO_ENDPOINT, null, callback, errorCallback, autoManageProgressIndicator, onFailure, onTimeout);
        }

        public static void GetUserTimerActivity(string memberID, Action<GetUserTimerActivity> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(GET_USER_TIMER_ACTIVITY_ENDPOINT, new object[] { memberID }, callback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Adds the seconds played since the last report to the user's used time.
        /// </summary>
        public static void UpdateUserTimerActivity(string memberID, int secondsUsed, Action<UpdateUserTimerActivity> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // Arguments are positional, memberID first, then seconds: reporting 90 seconds played
            // sends { memberID, 90 }.
            EndpointRequest.Send(UPDATE_USER_TIMER_ACTIVITY_ENDPOINT, new object[] { memberID, secondsUsed }, callback, errorCallback, autoManageProgressIndicator);
        }

        /// <summary>
        /// Sets the time the user has left today to the given amount.
        /// </summary>
        public static void ExtendUserTimerActivity(string memberID, int timeLeft, Action<ExtendUserTimerActivity> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            // Same positional packing as the update call, with timeLeft in the second slot.
            EndpointRequest.Send(EXTEND_USER_TIMER_ACTIVITY_ENDPOINT, new object[] { memberID, timeLeft }, callback, errorCallback, autoManageProgressIndicator);
        }
    }
}
