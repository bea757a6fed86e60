/*
 * Initializes the web services wrapper on Start; each of its four load callbacks, one per asset
 * kind, receives a success flag and ignores the result.
 */
using UnityEngine;

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.AssetLoader
{
	class AssetLoaderTest : MonoBehaviour
	{
		void Start()
		{
			WebServicesWrapper.instance.Initialize();
		}

		void OnAudioLoaded(bool isSuccess, AudioClip audio)
		{
		}

		void OnGetSpriteLoaded(bool isSuccess, Sprite sprite)
		{

		}

		void OnGetGameObject(bool isSuccess, GameObject go)
		{
		}

		void OnTextLoaded(bool isSuccess, TextAsset p_text)
		{
		}
	}
}
