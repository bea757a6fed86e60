/*
 * Loads one font prefab from asset bundles through BundleStorage and indexes its fonts by name.
 * PreloadFont starts the load and sets m_isLoading; BundleStorage later calls OnGetDictionary.
 * That callback records success or failure, builds the Font and TMP_FontAsset dictionaries from
 * the prefab's FontContainer and clears m_isLoading last. Callers poll the public flags and read
 * the dictionaries once loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using TMPro;

namespace CYDAVIK.Fonts.V1 {
	public class FontHolder {
		#region PUBLIC_FIELDS

		public string m_fontName;
		public string m_fontFolderName;
		public bool m_isLoading;
		public bool m_isFontLoaded;
		public bool m_isLoadingFailed;

		#endregion

		#region PRIVATE_FIELDS

		private Dictionary<string, Font> m_fontsDict;
		private Dictionary<string, TMP_FontAsset> m_fontAssetsDict;

		#endregion

		#region CONSTRUCTORS

		public FontHolder( string fontName, string fontFolder) {
			m_fontName = fontName;
			m_fontFolderName = fontFolder;
		}

		#endregion

		#region PUBLIC_PROPERTIES

		public Dictionary<string, Font> fontsDict {
			get { return m_fontsDict; }
		}

		public Dictionary<string, TMP_FontAsset> fontAssetsDict {
			get { return m_fontAssetsDict; }
		}

		#endregion

		#region PUBLIC_METHODS

		/// <summary>
		/// A call while loading or after success does nothing; after a failure it starts a fresh
		/// load.
		/// </summary>
		public void PreloadFont() {
			if( !m_isLoading && !m_isFontLoaded) {
				m_isLoading = true;
				m_isFontLoaded = false;
				m_isLoadingFailed = false;

				BundleStorage.instance.GetInstantiatedGameObject( m_fontFolderName, OnGetDictionary, m_fontName, this );
			}
		}

		/// <summary>
		/// Success is recorded even if the object has no FontContainer, in which case the
		/// dictionaries stay as they were.
		/// </summary>
		public void OnGetDictionary( bool isSuccess, GameObject obj, AssetBundleRequest gameObjectFromBundle ) {
			if( isSuccess ) {
				m_isFontLoaded = true;

				CreateDictionaries( obj, ref m_fontsDict, ref m_fontAssetsDict );
			} else {
				m_isFontLoaded = false;
				m_isLoadingFailed = true;
			}
			// Cleared last, so code polling m_isLoading sees the final loaded or failed state once
			// it stops.
			m_isLoading = false;
		}

		#endregion

		#region PRIVATE_METHODS

		private void CreateDictionaries( GameObject prefabWithFonts, ref Dictionary< string, Font> commonFonts, ref Dictionary<string, TMP_FontAsset> textMeshProFonts ) {
			if( prefabWithFonts != null) {
				FontContainer fontContainer = prefabWithFonts.GetComponent<FontContainer>();
				if( fontContainer != null) {
					List<Font> list = fontContainer.m_fonts;
					List<TMP_FontAsset> listAssets = fontContainer.m_fontAssets;
					commonFonts = CreateDictionary( list );
					textMeshProFonts = CreateDictionary( listAssets );
				}
			}
		}

		private Dictionary<string, Font> CreateDictionary( List<Font> list) {
			Dictionary<string, Font> resultDict = new Dictionary<string, Font>();
			// On duplicate names the first entry wins, e.g. two fonts named "Title" keep the
			// earlier one.
			foreach( var font in list) {
				if( !resultDict.ContainsKey( font.name ) ) {
					resultDict.Add( font.name, font );
				}
			}
			return resultDict;
		}

		private Dictionary<string, TMP_FontAsset> CreateDictionary( List<TMP_FontAsset> list ) {
			Dictionary<string, TMP_FontAsset> resultDict = new Dictionary<string, TMP_FontAsset>();
			foreach( var font in list ) {
				if( !resultDict.ContainsKey( font.name ) ) {
					resultDict.Add( font.name, font );
				}
			}
			return resultDict;
		}

		#endregion
	}
}
