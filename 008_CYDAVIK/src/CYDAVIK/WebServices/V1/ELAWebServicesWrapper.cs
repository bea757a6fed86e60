/*
 * Web services wrapper that, when offline, reports a "false" connectivity event to the
 * ConnectivityManager.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.WebServices.V1 {
    public class ELAWebServicesWrapper : WebServicesWrapper {
        public ELAWebServicesWrapper() : base() { }

        protected override void HandleOffline() {
            ConnectivityManager.Instance.OnConnectivityEvent("false");
        }

    }
}
