using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models
{
    /// <summary>
    /// Response errors that every endpoint can report, whatever its own documented errors are.
    /// </summary>
    public static class SharedEndpointErrorResponseErrors
    {
        private const int REQUEST_DID_NOT_RECEIVE_200_RESPONSE = 110114;
        private const string REQUEST_DID_NOT_RECEIVE_200_RESPONSE_MESSAGE = "The request did not receive a 200 response.";

        public static readonly ResponseError RequestDidNotReceive200Response = new ResponseError(REQUEST_DID_NOT_RECEIVE_200_RESPONSE, REQUEST_DID_NOT_RECEIVE_200_RESPONSE_MESSAGE);
    }
}
