/*
 * Generic response that adds nothing to its base and accepts only Payload types.
 */
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    public class BundlePathCYDAVIKWebServicesResponse<T> : CYDAVIKWebServicesResponse<T> where T : Payload
    {

    }
}
