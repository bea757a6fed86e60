using System;

namespace BestHTTP.Logger
{
    public interface ILogger
    {
        /// <summary>
        /// Messages below Level are dropped.
        /// </summary>
        Loglevels Level { get; set; }

        /// <summary>
        /// Format strings, one per message kind.
        /// </summary>
        string FormatVerbose { get; set; }
        string FormatInfo { get; set; }
        string FormatWarn { get; set; }
        string FormatErr { get; set; }
        string FormatEx { get; set; }

        void Verbose(string division, string verb);
        void Information(string division, string info);
        void Warning(string division, string warn);
        void Error(string division, string err);
        void Exception(string division, string msg, Exception ex);
    }

    /// <summary>
    /// Ordered by severity, so a message passes when Level is at or below its kind; None is 5 and
    /// captures nothing.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// Captures everything
        /// </summary>
        All,

        /// <summary>
        /// Captures Information, Warning, Error and Exception
        /// </summary>
        Information,

        /// <summary>
        /// Captures Warning, Error and Exception
        /// </summary>
        Warning,

        /// <summary>
        /// Captures Error and Exception
        /// </summary>
        Error,

        /// <summary>
        /// Captures Exception
        /// </summary>
        Exception,

        None
    }
}
