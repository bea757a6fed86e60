/*
 * Holds a user's timer state as returned by the server. It records whether the timer is active or
 * up, the time used in two separate fields, and the limit, and derives the remaining time from
 * those.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.User
{
    public class GetUserTimerActivity : Payload
    {
        #region JSON Properties        
        [JsonProperty("active")]
        public bool active;
        [JsonProperty("timeup")]
        public bool timeUp;
        [JsonProperty("timeused")]
        public int timeUsed;
        [JsonProperty("timeused_seconds")]
        public int timeusedSeconds;
        [JsonProperty("timelimit")]
        public int timeLimit;
        #endregion JSON Properties

        public GetUserTimerActivity() { }

        /// <summary>
        /// Derived only from timeLimit and timeUsed, ignoring timeusedSeconds. A limit of 30 with
        /// 12 used gives 18, and the result turns negative once timeUsed exceeds the limit.
        /// </summary>
        public int TimeLeft
        {
            get
            {
                return timeLimit - timeUsed;
            }
        }

        public override string ToString()
        {
            return string.Format("[GetUserTimerActivity] active:{0}, timeUp:{1}, timeUsed:{2}, timeusedSeconds:{3}, timeLimit:{4}", active, timeUp, timeUsed, timeusedSeconds, timeLimit);
        }
        public override IEndpointError GetErrorObject()
        {
            return new GetUserTimerActivityError(m_error);
        }
    }
}
