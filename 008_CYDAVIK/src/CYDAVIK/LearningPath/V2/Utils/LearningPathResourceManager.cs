/*
 * Keeps the keys of the current environment bundle and UI bundle, loads those bundles through
 * either BundleLoadTool or the injected bundle resolver, and reads assets, thumbnails and colour
 * palettes out of them. The download methods record _environmentKey and LoadUIBundle records
 * _uiKey, and the asset-loading methods read through those keys, so a bundle has to be downloaded
 * before its assets are asked for. UI prefabs registered with AddUIAssetToResourceManager are
 * cloned on demand. ResolveUIColorPalettePrefabs uses two of them to find materials, which
 * ColorizePalette then recolours from a JSON palette list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CYDAVIK.Bundles.V2;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace CYDAVIK.LearningPath.V2.Utils
{
  public class LearningPathResourceManager : ILearningPathResourceManager
  {
    [Inject]
    private IAssetResolver _assetResolver;

    [Inject]
    private IAssetFactory _assetFactory;

    [Inject]
    private IActivityPopupViewController _activityPreviewController;

    [Inject]
    private IBundleResolver _bundleResolver;

    /// <summary>
    /// Names the bundle that environment assets are read from. Null or empty means no environment
    /// bundle has been chosen yet.
    /// </summary>
    private string _environmentKey;
    private string _uiKey;

    private EnvironmentThumbnails _thumbs;
    
    private List<EnvironmentColors> _colorPalettes = new List<EnvironmentColors>();
    /// <summary>
    /// Material names searched for in the instantiated prefabs; ColorizePalette recolours whichever
    /// materials carry these names.
    /// </summary>
    private const string DOT_KEY = "DotColor";
    private const string DOT_INCOMPLETE_KEY = "DotColorIncomplete";
    private const string UI_COLOR_KEY = "UIColor";
    private Material _dotMat;
    private Material _dotIncompleteMat;
    private Material _uiColorMat;
    
    private readonly Dictionary<string, Sprite> _environmentSpriteLookup = new Dictionary<string, Sprite>();
    /// <summary>
    /// Maps an asset name to a prefab that is not instantiated until TryGetUIAssetInstance clones
    /// it.
    /// </summary>
    private readonly Dictionary<string, GameObject> m_uiAssetDictionary = new Dictionary<string, GameObject>();

    public string EnvironmentBundleKey
    {
        get { return _environmentKey; }
    }

    public void DownloadEnvironmentBundle (string bundlePath, string bundleKey, Action onComplete, Action OnFail)
    {
      var sequence = new BundleManifest();

      sequence.Url = bundlePath;
      sequence.Key = bundleKey;
      
      DownloadEnvironmentBundle(sequence, onComplete, OnFail);
    }

    public void DownloadEnvironmentBundle (BundleManifest environmentManifest, Action onComplete, Action OnFail)
    {
      // Switching to a different key unloads the previous environment bundle first. With the same
      // key the bundle stays loaded, so the cache check below can return at once.
      if(environmentManifest.Key != _environmentKey)
      {
        BundleLoadTool.Instance.UnloadBundle(_environmentKey);
        _environmentKey = environmentManifest.Key;
      }

      // When a bundle is already loaded under this key, onComplete runs synchronously and no load
      // starts.
      if (BundleLoadTool.Instance.GetAssetBundle(_environmentKey) != null)
      {
        onComplete();
        return;
      }
      
      BundleLoadTool.Instance.LoadAllBundles(environmentManifest, onComplete, OnFail);
    }

    public void DownloadEnvironmentBundle(string bundle_key, Action<AssetBundle> onBundleLoaded) {
        // Unloads through the resolver only when a different, non-empty key was set, so asking
        // again for the current key keeps its bundle loaded.
        if (!String.IsNullOrEmpty(_environmentKey) && _environmentKey != bundle_key) {
            _bundleResolver.UnloadBundle(_environmentKey);
        }

        _environmentKey = bundle_key;

        // A new wrapper is made for each call, so each caller's action is kept apart in the
        // resolver's callback list.
        var x = new LoadBundleCallBackInfo(bundle_key, onBundleLoaded, this);
        _bundleResolver.LoadBundle(bundle_key, x.LoadBundleCallback);
    }

    /// <summary>
    /// Sets _environmentKey when the load completes only if no key is set, so a load that finishes
    /// late does not replace the key of a newer download.
    /// </summary>
    private class LoadBundleCallBackInfo
    {
        string BundleKey;
        LearningPathResourceManager ResourceManager;

        public LoadBundleCallBackInfo(string bundleKey, Action<AssetBundle> onBundleLoaded, LearningPathResourceManager resourceManager)
        {
            BundleKey = bundleKey;
            OnBundleLoaded = onBundleLoaded;
            ResourceManager = resourceManager;
        }

        event Action<AssetBundle> OnBundleLoaded;

        public void LoadBundleCallback(AssetBundle bundle)
        {
            if (string.IsNullOrEmpty(ResourceManager._environmentKey))
                ResourceManager._environmentKey = BundleKey;

            if (OnBundleLoaded != null)
                OnBundleLoaded(bundle);
        }
    }

    public void DownloadEnvironmentBundle (string bundle_key, Action<string> onBundleLoaded)
    {
      // Unlike the Action<AssetBundle> overload, this one does not unload the previous environment
      // bundle; it only replaces the key.
      _environmentKey = bundle_key;
      
      var x = new BundleCallbackHandler (bundle_key, onBundleLoaded);
      
      _bundleResolver.LoadBundle (bundle_key, x.OnBundleLoaded);
    }
    
    public void DownloadUIBundle(string bundle_key, Action<string> onBundleLoaded)
    {
      Debug.Log("LearningPathResourceManager.DownloadUIBundle - key: " + bundle_key);
      
      var x = new BundleCallbackHandler (bundle_key, onBundleLoaded);
      
      _bundleResolver.LoadBundle (bundle_key, x.OnBundleLoaded);
    }

    public void LoadEnvironment (string biomeKey, Action<GameObject> onComplete)
    {
      // If either key is missing, onComplete receives null instead of an exception being thrown,
      // so callers must handle a null GameObject.
      if (string.IsNullOrEmpty (_environmentKey))
      {
        Debug.LogError ("No environment bundle key found. Make sure you download environment bundle before trying loading it.");
        onComplete (null);
      
        return;
      }

      if (string.IsNullOrEmpty (biomeKey))
      {
        Debug.LogError("Biome key is null or empty.");
        onComplete(null);
	    	return;
      }

      onComplete (_assetResolver.FromBundle<GameObject> (_environmentKey, biomeKey));
    }

		public T LoadEnvironmentAsset<T>(string key) where T : UnityEngine.Object{
			Debug.Log (string.Format ("LearningPathResourceManager.LoadEnvironmentAsset - key:{0} _environmentKey: {1}", key, _environmentKey));
			return _assetResolver.FromBundle<T>(_environmentKey, key);
		}
		
		public T LoadUIAsset<T>(string key) where T : UnityEngine.Object {
      return _assetResolver.FromBundle<T>(_uiKey, key);
		}

    public bool TryGetSprite(string key, out Sprite sprite)
    {
				sprite = null;
				ThumbnailGroups groups;
				ThumbnailData data;
				// Looks only in the thumbnail group named Environment. A missing group or key logs
				// an error and returns false with sprite set to null.
				if(_thumbs.TryGetGroup("Environment", out groups))
				{
						if(groups.TryGetThumbnailData(key, out data))
						{
								sprite = data.ThumbnailImage;
								return true;
						}	
				}
				Debug.LogError("LearningPathResourceManager:  TryGetSprite:  Sprite " + key + " not found" );
				return false;
    }

    public bool TryGetUIAssetInstance(string key, out GameObject instance)
    {
      GameObject asset;
      if (m_uiAssetDictionary.TryGetValue(key, out asset))
      {
        // Each successful call creates a new instance of the stored prefab; the stored prefab
        // itself is never handed out.
        instance = _assetFactory.Instantiate(asset);
        return true;
      }

      instance = null;
      return false;
    }

    public void AddEnvironmentThumbnailsToResourceManager(GameObject prefab)
    {
	    // Only one thumbnail instance is kept: the previous one is destroyed before the new prefab
	    // is instantiated.
	    if(null != _thumbs)
	    {
		    GameObject.Destroy(_thumbs.gameObject);
		    _thumbs = null;
	    }
			GameObject data = _assetFactory.Instantiate(prefab);
			
			_thumbs = data.GetComponent<EnvironmentThumbnails>();
    }
    
    public void AddUIAssetToResourceManager(string assetName, GameObject prefab)
    {
      // Dictionary.Add throws if the same asset name is registered twice.
      m_uiAssetDictionary.Add(assetName, prefab);
    }

    /// <summary>
    /// Must run after the PathDotIcon and FunFactPopup prefabs are registered and before
    /// ColorizePalette, which writes into the three materials found here.
    /// </summary>
    public void ResolveUIColorPalettePrefabs(string bundleName)
    {
        Debug.Log("LearningPathResourceManager.ResolveUIColorPalettePrefabs - bundleName: " + bundleName);
        
      //Pass it the key/name of the bundle containing the jsonfile and the prefab
      var json = _assetResolver.FromBundle<TextAsset>(bundleName, "colorpalette.json");
      _colorPalettes = JsonConvert.DeserializeObject<List<EnvironmentColors>>(json.text);

      GameObject prefabGO;
      TryGetUIAssetInstance("PathDotIcon", out prefabGO);

      // Passing true includes inactive children, so materials on disabled images are found as
      // well.
      var meshImages = prefabGO.GetComponentsInChildren<MeshImage>(true);
      _dotMat = meshImages.FirstOrDefault(x => x.material.name.Equals(DOT_KEY)).material;
      _dotIncompleteMat = meshImages.FirstOrDefault(x => x.material.name.Equals(DOT_INCOMPLETE_KEY)).material;
      
      GameObject uiColorGO;
      TryGetUIAssetInstance("FunFactPopup", out uiColorGO );
      if(null == uiColorGO)
      {
	      Debug.LogError("LearningPathResourceManager:  ResolveUIColorPalettePrefabs:  uiColorGO not found");
	      return;
      }
      if(null == uiColorGO.GetComponentsInChildren<MeshImage>(true))
      {
		    	Debug.LogError("LearningPathResourceManager:  ResolveUIColorPalettePrefabs:  uiColorGO meshImages not found");
		    	return;
      }
      meshImages = uiColorGO.GetComponentsInChildren<MeshImage>(true);

	    _uiColorMat = meshImages.Where(x => x.material.name.Equals(UI_COLOR_KEY)).FirstOrDefault().material;

    }
    
    //Colorize the palette based on the passed environment
    public void ColorizePalette(string environment)
    {
      // Any failure, such as no palette for the environment or a missing named palette, is caught
      // and only logged. Materials recoloured before the failure keep their new colours.
      try
      {
        // Whitespace is removed before matching, so an environment passed as "Blue Lake" looks up
        // a palette named "BlueLake".
        string environmentTrimmed = Regex.Replace(environment,  "\\s", string.Empty);
        EnvironmentColors environmentColors = GetColorPalette(environmentTrimmed);
        
        var dotPalette = environmentColors.ColorPalette.FirstOrDefault(x => x.PaletteName.Equals("Dot"));
        var dotIncompletePalette = environmentColors.ColorPalette.FirstOrDefault(x => x.PaletteName.Equals("DotIncomplete"));
        var uiPalette = environmentColors.ColorPalette.FirstOrDefault(x => x.PaletteName.Equals("UI"));
       
        SetColors(_dotMat, dotPalette);
        SetColors(_dotIncompleteMat, dotIncompletePalette);
        SetColors(_uiColorMat, uiPalette);
      }
      catch (Exception)
      {
        Debug.Log("Exception in resource manager");
      }
      
    }

    public void LoadUIBundle (BundleManifest manifest, Action onComplete, Action OnFail)
    {
      // The UI key is recorded before the cache check, so LoadUIAsset uses this key even if the
      // load later fails.
      _uiKey = manifest.Key;
      
      if (BundleLoadTool.Instance.GetAssetBundle(_uiKey) != null) {
        onComplete();
        return;
      }
      
      BundleLoadTool.Instance.LoadAllBundles (manifest, onComplete, OnFail);
    }

    private EnvironmentColors GetColorPalette(string environment)
    {
      // Returns null when no palette has exactly this EnvironmentName. The string comparison is
      // ordinal and case-sensitive.
      return _colorPalettes.Where(x => x.EnvironmentName.Equals(environment)).FirstOrDefault();
    }
    
    private void SetColors(Material mat, ColorPalettes palette)
    {
      // ColorChannels and PaletteColors are paired by index, so channel 0 gets colour 0. The loop
      // length follows ColorChannels only.
      for (int i = 0; i < palette.ColorChannels.Length; i++)
      {
        mat.SetColor(palette.ColorChannels[i], (Color)palette.PaletteColors[i]);
      }
    }

		private class BundleCallbackHandler
		{
			private System.Action<string> cb;
      private readonly string _bundleKey;

			public BundleCallbackHandler (string bundleKey, System.Action<string> bundleLoaded)
			{
        cb = bundleLoaded;
        _bundleKey = bundleKey;
			}

			public void OnBundleLoaded (AssetBundle bundle)
			{
				Debug.Log ("BundleCallbackHandler.OnBundleLoaded() - " + _bundleKey);
				// cb is cleared after the first call, so if the resolver invokes this handler
				// again the caller is not notified twice.
				if (null != cb)
				{
					cb.Invoke(_bundleKey);
				}
				cb = null;
			}
		}
  }
  
  
  /// <summary>
  /// A command object that carries the key of an environment bundle, set once at construction.
  /// </summary>
  public class EnvironmentAssetBundleLoadedCommand : ICommand
  {
    public EnvironmentAssetBundleLoadedCommand (string bundleKey)
    {
      BundleKey = bundleKey;
    }
		
    public string BundleKey { get; private set; }
  }
}
