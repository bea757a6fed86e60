namespace CYDAVIK.Core.Utils.V2
{
    // This is a base class that allows you to use log
    // functions without having to instantiate a new class.
    public class CYDAVIKLogCategory
    {
        public string tag;
        /// <summary>
        /// Building an instance registers it at once, which also applies any config matching this
        /// tag.
        /// </summary>
        public CYDAVIKLogCategory(string str)
        {
            tag = str;
            CYDAVIKLog.RegisterLogCategory(tag, this);
        }
    }
    
    // This is a base log format that contains basic getters and setters
    public class CYDAVIKLogFormat
    {
        public string prefix;
        public string suffix;

        /// <summary>
        /// Used for both config formats and NONE; an empty prefix and suffix leaves the text
        /// unchanged apart from the copy made by string.Format.
        /// </summary>
        public CYDAVIKLogFormat(string _prefix, string _suffix)
        {
            prefix = _prefix;
            suffix = _suffix;
        }
    }

    // This is a base log state class that contains true/false about
    // whether or not that category is on in its current state
    public class CYDAVIKLogState
    {
        public bool isOn;
        public CYDAVIKLogFormat format;

        public CYDAVIKLogState(bool _isOn)
        {
            isOn = _isOn;
            // Null means no format, so FormattedMessage returns the text unchanged.
            format = null;
        }
    }

    // Class contains defaults and formats
    public static class BaseLogConfig
    {
        // DEFAULT IS THE DEFAULT CATEGORY FOR LOG CALLS!
        // BY DEFAULT, IT IS TURNED ON
        public static CYDAVIKLogCategory DEFAULT = new CYDAVIKLogCategory("DEFAULT");

        // Formatting option for empty
        public static CYDAVIKLogFormat NONE = new CYDAVIKLogFormat(string.Empty, string.Empty);
    }
}
