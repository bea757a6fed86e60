using CYDAVIK.Bundles.V2;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Delegate for callbacks that return the sender
    /// </summary>
    /// <param name="sender"> The bundle load request containing the bundleID and package type </param>
    public delegate void LoadRequestCallbackDelegate(BundleLoadRequest sender);

	/// <summary>
	/// A object to act as a request for a Activity Bundle Loader to load and cache bundles.
	///			Contains properties representing the bundleId and variant
	///			Also contains callback delegates for success and failure callback
	/// </summary>
	public class BundleLoadRequest
    {
        // Bundle ID of the bundle to download
        public string bundleId;

        // Bundle variant
        public string variant;

        // Delegate callback for bundle laod success
        public LoadRequestCallbackDelegate successCallback;

        // Delegate call back for bundle load failure
        public LoadRequestCallbackDelegate failCallback;

        //optional: use this if you want a specified bundle to load from a specific manifest. Useful for debug version manifests
        public BundleManifest manifestOverride;

        /// <summary>
        /// Constructor for a bundle load request with optional callback delegates.
        /// </summary>
        /// <param name="bundleId"> The string name of the bundle to be downloaded </param>
        /// <param name="successCallback"> The optional callback delegate to be called on bundle download success </param>
        /// <param name="failCallback"> The optional callback delegate to be called on bundle download failure </param>
        public BundleLoadRequest(string bundleId, string variant, bool isDebugManifestsUsed = false, string url = "", 
            LoadRequestCallbackDelegate successCallback = null, LoadRequestCallbackDelegate failCallback = null)
        {
            // Default callbacks are substituted for null ones so the loader can always invoke both
            // without a null check.
            SetRequest(bundleId, variant, isDebugManifestsUsed, url, successCallback, failCallback);
        }

        /// <summary>
        /// Returns this so a reused request can be reset and passed on in one expression. Reusing a
        /// request replaces its callbacks, including any counters added by a batch load.
        /// </summary>
        public BundleLoadRequest SetRequest(string bundleId, string variant, bool isDebugManifestsUsed = false, string url = "", LoadRequestCallbackDelegate successCallback = null, LoadRequestCallbackDelegate failCallback = null)
        {
            this.bundleId = bundleId;
            this.variant = variant;
            if (failCallback == null)
            {
                failCallback = (e) => {
                    Debug.LogError(e.bundleId + " Bundle load failed!");
                };
            }
            this.failCallback = failCallback;
            if (successCallback == null)
            {
                successCallback = (e) => {
                    Debug.Log(e.bundleId +" was downloaded");
                };
            }
            this.successCallback = successCallback;

            // A debug manifest named and keyed by bundleId makes LoadBundle fetch directly from
            // url instead of asking the server. When the flag is false, manifestOverride is left
            // as it was, so any previous override on a reused request stays in place.
            if (isDebugManifestsUsed)
            {
                manifestOverride = new BundleManifest();
                manifestOverride.Name = this.bundleId;
                manifestOverride.Key = this.bundleId;
                manifestOverride.Url = url;
                manifestOverride.PackageType = PackageType.TEMPORARY;
            }

            return this;
        }
    }
}
