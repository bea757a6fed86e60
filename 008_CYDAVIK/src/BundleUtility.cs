/*
 * Lazily creates one BundleUtility component on a new GameObject and uses it to load a bundled
 * system. The load runs as a coroutine: it downloads a JSON container with WWW, deserializes it
 * with Json.NET into a manifest and system metadata, points every package entry at the given
 * bundle URL, and initializes a fresh BundledSystem from them. The bundledSystem property exposes
 * that result once a download has succeeded.
 */
using CYDAVIK.Core.V1.Bundles;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BundleUtility : MonoBehaviour
{
    public static readonly string CONTAINER_NAME = "BundleUtility";

    private static BundleUtility m_instance;

    private CYDAVIK.Core.V1.Bundles.BundledSystem m_bundledSystem;

    /// <summary>
    /// The first read creates the component through Create, so callers never see null here.
    /// </summary>
    public static BundleUtility instance
    {     
        get
        {
            if (m_instance == null)
            {
                return Create();
            }
            return m_instance;
        }
    }

    public CYDAVIK.Core.V1.Bundles.BundledSystem bundledSystem
    {
        get {
            return m_bundledSystem;
        }
    }

	public static BundleUtility Create()
	{
		GameObject containerObject = null;
		// Repeated calls return the existing component instead of adding a second container
		// object.
		if (m_instance == null)
		{
			containerObject = new GameObject(CONTAINER_NAME);
            m_instance = containerObject.AddComponent<BundleUtility>();
		}

        return m_instance;
    }

    public void BundleLoader(string jsonUrl, string bundleUrl, System.Action success, System.Action partialSuccess, System.Action fail)
    {
        StartCoroutine(bundleLoader(jsonUrl, bundleUrl, success, partialSuccess, fail));
    }

    private IEnumerator bundleLoader(string jsonUrl, string bundleUrl, System.Action success, System.Action partialSuccess, System.Action fail)
    {

        WWW www = new WWW(jsonUrl);

        // Suspends the coroutine until the request finishes, successfully or not.
        yield return www;

        // On a download error the previous m_bundledSystem is left untouched and only fail runs.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            fail.Invoke();
            yield break;
        }
        string bsContainerJson = www.text;

        // Each successful load replaces the system, so packages registered on the previous one are
        // no longer reachable here.
        m_bundledSystem = new CYDAVIK.Core.V1.Bundles.BundledSystem();

        CYDAVIK.Core.V1.Bundles.BundledSystemContainer bsContainer = JsonConvert.DeserializeObject<CYDAVIK.Core.V1.Bundles.BundledSystemContainer>(bsContainerJson);
       
        foreach (CYDAVIK.Core.V1.Bundles.BundlePackageMetadata bp in bsContainer.m_manifest.m_packages)
        {
            // Every package gets the same URL, e.g. three manifest entries all end up with
            // bundleUrl.
            bp.m_url = bundleUrl;
        }

        m_bundledSystem.Initialize(bsContainer.m_manifest, bsContainer.m_metadata);

        Debug.LogError("Requirements needed");     

    }
}
