using System;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// dif carries the elapsed time as a TimeSpan.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// Called by the plugin every hearbeat interval.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
