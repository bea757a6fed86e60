/*
 * Store-facing web services provider that adds nothing to its cancellable base class.
 */
using CYDAVIK.IOC.V1.WebServices;
using BestHTTP;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class StoreWebServicesProvider : WebServicesProviderWithCancel, IStoreWebServicesProvider
    {
    }
}
