namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// One error an endpoint can answer with: the server's code and a readable message.
    /// </summary>
    public class ResponseError
    {
        private const string UNDOCUMENTED_ERROR_MESSAGE = "Undocumented error.";

        public readonly int errorCode;
        public readonly string errorMessage;

        public ResponseError(int code, string message)
        {
            errorCode = code;
            errorMessage = message;
        }

        /// <summary>
        /// An error whose code the endpoint does not document.
        /// </summary>
        public static ResponseError UndocumentedError(int code)
        {
            return new ResponseError(code, UNDOCUMENTED_ERROR_MESSAGE);
        }

        public override string ToString()
        {
            return string.Format("[ResponseError] {0}: {1}", errorCode, errorMessage);
        }
    }
}
