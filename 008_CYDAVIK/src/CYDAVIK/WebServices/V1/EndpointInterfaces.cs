/*
 * Endpoint contracts: errors expose read-only lists of actual and possible response errors, and
 * inputs serialize themselves to a JSON string.
 */
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public interface IEndpointError
    {
        System.Collections.ObjectModel.ReadOnlyCollection<ResponseError> ResponseErrors();
        System.Collections.ObjectModel.ReadOnlyCollection<ResponseError> AllPossibleResponseErrors();
    }

    public interface IEndpointInput
    {
        string ToJsonString();
    }
}
