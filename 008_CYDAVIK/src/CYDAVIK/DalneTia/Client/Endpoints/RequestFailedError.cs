using System.Collections.Generic;
using CYDAVIK.DalneTia.Models;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Error given to an endpoint's error callback when no usable answer arrived (network failure,
    /// timeout, or a failed answer whose payload names no documented error).
    /// </summary>
    public class RequestFailedError : EndpointError
    {
        private static List<ResponseError> allPossibleErrors = new List<ResponseError>
        {
            SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
        };

        public RequestFailedError(ErrorCode code) : base(code, allPossibleErrors) { }

        protected override List<ResponseError> GenerateAllPossibleResponseErrors()
        {
            return allPossibleErrors;
        }

        protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
        {
            return new List<ResponseError>
            {
                code == null ? SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response : ResponseError.UndocumentedError(code.m_code)
            };
        }
    }
}
