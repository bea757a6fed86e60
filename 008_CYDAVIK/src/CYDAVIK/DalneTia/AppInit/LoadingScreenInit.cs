/*
 * Shows the loading screen prefab for the current market as soon as the component wakes, ahead of
 * other start-up work. The US market uses the US prefab and every other market uses the
 * international one. If the chosen prefab cannot be loaded, the US prefab is used instead. Only a
 * non-US screen then starts two coroutines that read locale-specific images from the packaged
 * assets and swap them into named children.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Utils;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;
using System.Collections;
using System.IO;

/// <summary>
/// Handles the appropiate locale check for the load screen . Done before almost 
/// anything else to prevent the wrong lanuage shown through load screen.
/// </summary>
namespace CYDAVIK.DalneTia.AppInit
{
    public class LoadingScreenInit : MonoBehaviour
	{
		/// <summary>
		/// Backup prefab for US locale
		/// </summary>
		const string US_LOADING_SCREEN_PREFAB_NAME = "load_screen_US";

		void Awake()
		{
			Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
			
			Initialize();
		}
		
		void OnDestroy()
		{
			Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
		}
		
		public void HandleSC(NavigationEventRequestedSC command)
		{
		}

		/// <summary>
		/// Ignores its parameter dictionary and runs the same setup as the parameterless overload.
		/// </summary>
		void Initialize(Dictionary<string, string> p_parameters)
		{
			Initialize();
		}

        void Initialize()
	    {
			string inUSorIG = (CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetMarketLocation() == CYDAVIK.Core.V1.Utils.MarketLocation.US) ? "US" : "INTL";
            string prefabName = "load_screen_" + inUSorIG;

			Object loadingScreen = Resources.Load(prefabName);
            // On a missing prefab, prefabName is switched to the US name as well, so the fallback
            // screen skips the localization step below.
            if (loadingScreen == null)
            {
               
                Debug.LogError("Can not load loading screen " + prefabName + " correctly");
                Debug.Log("Load default loading screen");
                loadingScreen = Resources.Load(US_LOADING_SCREEN_PREFAB_NAME);
                prefabName = US_LOADING_SCREEN_PREFAB_NAME;
            }

			GameObject loadingScreenObj = Instantiate(loadingScreen) as GameObject;
			if(prefabName != US_LOADING_SCREEN_PREFAB_NAME)
			{
				StartCoroutine(LocalizeELATextImage(loadingScreenObj));
				StartCoroutine(LocalizeDotImage(loadingScreenObj));
			}
	    }

		private IEnumerator LocalizeDotImage(GameObject go)
		{
			//Locale dot-image from extrenalPath
			string device_path = "jar:file://" + Application.dataPath + "!/assets/";
			// Builds the path device_path/locales/<ISO code of the current
			// language>/LoadingScreen/dot.png inside the packaged application.
			string filePath = Path.Combine(device_path, "locales");
			filePath = Path.Combine(filePath, LanguageConverter.ToIsoCode(global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.localizedLanguage));
			filePath = Path.Combine(filePath, "LoadingScreen/dot.png");
			Texture2D texture = null;

			if(!filePath.Contains("://") && !File.Exists(filePath))
			{
				yield break;
			}

			if(filePath.Contains("://"))
			{
				WWW www = new WWW(filePath);
				yield return www;
				if(string.IsNullOrEmpty(www.error))
					texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
			}

			if(texture != null)
			{
				texture.wrapMode = TextureWrapMode.Clamp;
				// Searches recursively for children named dot and gives only the first one with an
				// Image the new sprite, pivoted at its centre, then shows it.
				foreach (Transform t in Extensions.FindChildrenWithName(go.transform, "dot", true))
				{
					if(t.GetComponent<Image>() != null)
					{
						t.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						t.gameObject.SetActive(true);
						break;
					}
				}
			}
		}

		private IEnumerator LocalizeELATextImage(GameObject go)
		{
			//Locale ELA-image from extrenalPath
			string device_path = "jar:file://" + Application.dataPath + "!/assets/";
			string filePath = Path.Combine(device_path, "locales");
			filePath = Path.Combine(filePath, LanguageConverter.ToIsoCode(global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.localizedLanguage));
			// Follows the same steps as LocalizeDotImage, but loads ela_text.png for the children
			// named ela_text.
			filePath = Path.Combine(filePath, "LoadingScreen/ela_text.png");
			if(!filePath.Contains("://") && !File.Exists(filePath))
			{
				yield break;
			}

			Texture2D texture = null;
			if(filePath.Contains("://"))
			{
				WWW www = new WWW(filePath);
				yield return www;
				if(string.IsNullOrEmpty(www.error))
					texture = www.CreateTexture(false, TextureFormat.ARGB32, false);
			}

			if(texture != null)
			{
				texture.wrapMode = TextureWrapMode.Clamp;
				foreach (Transform t in Extensions.FindChildrenWithName(go.transform, "ela_text", true))
				{
					if(t.GetComponent<Image>() != null)
					{
						t.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width - 1, texture.height - 1), new Vector2(0.5f, 0.5f));
						t.gameObject.SetActive(true);
						break;
					}
				}
			}
		}
	}
}
