/*
 * Reassigns fonts on instantiated UI prefabs once font bundles are loaded, choosing an English or
 * a foreign set by the selected language. Start builds FontHolders keyed 0 (English, or the shared
 * set) and 1 (foreign, only with separate sets). WaitForResourcesUpdateAfterServerInit loads one
 * holder by index and polls until it finishes. The first RestoreFonts copies the holders'
 * dictionaries, and every restore walks each FontInfo under the prefab, assigning a Font or
 * TMP_FontAsset or falling back to the English set or built-in Arial.
 */
using CYDAVIK.Assets.V2;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.V1;

namespace CYDAVIK.Fonts.V1 {
	public class RuntimeFontRestorer : MonoBehaviour, IUpdateAfterServerInit{
		#region CONSTANTS
		/// <summary>
		/// These names must match the font prefabs: they go to FontHolder for loading, and
		/// RestoreFonts skips prefabs bearing them.
		/// </summary>
		private const string FOREIGN_FONTS_NAME = "ForeignFonts";
		private const string ENGLISH_FONTS_NAME = "EnglishFonts";
		private const string FOREIGN_FONTS_FOLDER = "Fonts";
		private const string ENGLISH_FONTS_FOLDER_IN_BUNDLES = "EnglishFonts";
		private const string ENGLISH_FONTS_FOLDER_IN_RESOURCES = "EnglishFonts";

		private const string ENG_LANG_CODE = "en";

		/// <summary>
		/// Keys into m_fontHolders and the resource indices of the server-init interface; key 0
		/// holds the shared set when all languages use one.
		/// </summary>
		private const int ENG_FONT_KEY = 0;
		private const int FOREIGN_FONT_KEY = 1;

		private const string ARIAL_FONT = "Arial";
		#endregion


		#region PRIVATE FIELDS

		/// <summary>
		/// Copied once by SetDictionaries from the holders; the foreign pair may alias the English
		/// holder's dictionaries.
		/// </summary>
		private Dictionary<string, Font> m_englishFonts;
		private Dictionary<string, Font> m_foreignFonts;
		private Dictionary<string, TMP_FontAsset> m_englisFontAssets;
		private Dictionary<string, TMP_FontAsset> m_foreignFontAssets;

		private Dictionary<int, FontHolder> m_fontHolders;
		private string m_selectedLanguageName;
		private GameObject m_targetPrefab;
		private static RuntimeFontRestorer m_instance = null;

		private Font m_arialFont;
		private bool m_isArialFontLoaded;

		/// <summary>
		/// Scratch results written by IsFontInfoOk for one FontInfo and read right after it in
		/// RestoreFontsOnPrefab.
		/// </summary>
		private bool m_isFontAbsentInAllDictionaries;
		private bool m_isNotFoundInNonEnglishDIctionary;

		private bool m_areDictionariesSet;

		private string m_pathToNoVariantFolder;
		#endregion

		#region PUBLIC_PROPERTIES
		public static RuntimeFontRestorer instance {
			get { return m_instance; }
		}
		#endregion


		#region PUBLIC_FUNCTIONS

		public IEnumerator PrepareUpdateAfterServerInit() {
			yield break;
		}

		/// <summary>
		/// 1 when the native language is "en" or one set serves all languages, otherwise 2;
		/// SetDictionaries uses the same count to pick the foreign dictionaries.
		/// </summary>
		public int GetUpdatedElementAfterServerInitCount() {
			int result = 2;
			if( ( ( CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage == ENG_LANG_CODE ) ||
			      CYDAVIK.DalneTia.UserData.UserDataManager.instance.isSameFontsSetForAllLanguages ) )
			{
				result = 1;
			}
			return result;
		}
		
		/// <summary>
		/// Polls every 0.15 s until the started load ends; a holder already loaded or already
		/// loading returns at once, and index 1 needs the foreign holder, which exists only with
		/// separate sets.
		/// </summary>
		public IEnumerator WaitForResourcesUpdateAfterServerInit( int resIndex ) {
			FontHolder targetFontHolder = null;
			switch( resIndex ) {
				case ENG_FONT_KEY:
					if( !m_fontHolders[ENG_FONT_KEY].m_isFontLoaded && !m_fontHolders[ENG_FONT_KEY].m_isLoading) {
						m_fontHolders[ENG_FONT_KEY].PreloadFont();
						targetFontHolder = m_fontHolders[ENG_FONT_KEY];
					}

					break;
				case FOREIGN_FONT_KEY:
					if( !m_fontHolders[FOREIGN_FONT_KEY].m_isFontLoaded && !m_fontHolders[FOREIGN_FONT_KEY].m_isLoading) {
						m_fontHolders[FOREIGN_FONT_KEY].PreloadFont();
						targetFontHolder = m_fontHolders[FOREIGN_FONT_KEY];
					}

					break;
			}

			if( targetFontHolder != null) {
				while( targetFontHolder.m_isLoading) {
					yield return new WaitForSeconds( 0.15f );
				}
			}
		}

		/// <summary>
		/// Strips every "(Clone)", so "EnglishFonts(Clone)" becomes "EnglishFonts" and the font
		/// prefab itself is left alone.
		/// </summary>
		public void RestoreFonts( GameObject prefabMainObj, string selectedLanguage = null, string nativeLanguage = null ) {
			//kind of hardcore, but it's OK for now
			var objName = prefabMainObj.name.Replace( "(Clone)", string.Empty );
			if( objName != FOREIGN_FONTS_NAME && objName != ENGLISH_FONTS_NAME ) {
				// Dictionaries are copied only on the first restore, so the holders must have
				// finished loading before it; a holder loaded afterwards is not picked up.
				if( !m_areDictionariesSet) {
					SetDictionaries();
				}

				m_targetPrefab = prefabMainObj;

				SetLangNames( selectedLanguage, nativeLanguage );

				RestoreAllFonts();
			}
		}

		/// <summary>
		/// With separate sets both holders are made; with one shared set only key 0 exists, and it
		/// loads the foreign bundle.
		/// </summary>
		private void CreateFontHoldersDict() {
			m_fontHolders = new Dictionary<int, FontHolder>();

			if( !CYDAVIK.DalneTia.UserData.UserDataManager.instance.isSameFontsSetForAllLanguages ) {
				var foreignFontHolder = new FontHolder( FOREIGN_FONTS_NAME, FOREIGN_FONTS_FOLDER );
				m_fontHolders.Add( FOREIGN_FONT_KEY, foreignFontHolder );

				var engFontHolder = new FontHolder( ENGLISH_FONTS_NAME, ENGLISH_FONTS_FOLDER_IN_BUNDLES);
				m_fontHolders.Add( ENG_FONT_KEY, engFontHolder );
			} else {
				var uniFontHolder = new FontHolder( FOREIGN_FONTS_NAME, FOREIGN_FONTS_FOLDER);
				m_fontHolders.Add( ENG_FONT_KEY, uniFontHolder );
			}

		}

		/// <summary>
		/// The selected language comes from UserDataManager unless a non-empty argument overrides
		/// it.
		/// </summary>
		private void SetLangNames( string selectedLanguage = null, string nativeLanguage = null ) {
			m_selectedLanguageName = CYDAVIK.DalneTia.UserData.UserDataManager.instance.selectedUserLanguage;
			if( !string.IsNullOrEmpty( selectedLanguage ) ) {
				m_selectedLanguageName = selectedLanguage;
			}
		}

		private void SetDictionaries() {
			int resCount = GetUpdatedElementAfterServerInitCount();
			m_englishFonts = m_fontHolders[ENG_FONT_KEY].fontsDict;
			m_englisFontAssets = m_fontHolders[ENG_FONT_KEY].fontAssetsDict;

			// With count 1 the foreign fields alias the English holder, e.g. a native "en" user
			// with separate sets gets English dictionaries for any language.
			if( resCount == 2 ) {
				m_foreignFonts = m_fontHolders[FOREIGN_FONT_KEY].fontsDict;
				m_foreignFontAssets = m_fontHolders[FOREIGN_FONT_KEY].fontAssetsDict;
			} else {
				m_foreignFonts = m_fontHolders[ENG_FONT_KEY].fontsDict;
				m_foreignFontAssets = m_fontHolders[ENG_FONT_KEY].fontAssetsDict;
			}


			m_areDictionariesSet = true;
		}

		private void RestoreAllFonts() {
			if( m_selectedLanguageName != ENG_LANG_CODE ) {
				RestoreForeignFonts();
			} else {
				RestoreEnglishFonts();
			}
		}

		private void RestoreForeignFonts() {
			// With a shared font set there is no foreign key, so the shared holder under the English
			// key is checked instead.
			int foreignKey = ( m_fontHolders != null && m_fontHolders.ContainsKey( FOREIGN_FONT_KEY ) ) ? FOREIGN_FONT_KEY : ENG_FONT_KEY;
			if( m_fontHolders != null && m_fontHolders[ foreignKey ] != null && m_fontHolders[ foreignKey ].m_isFontLoaded ) {
				RestoreFontsOnPrefab( m_targetPrefab, m_foreignFonts, m_foreignFontAssets );
			}
		}

		private void RestoreEnglishFonts() {
			if( m_fontHolders != null && m_fontHolders[ ENG_FONT_KEY ] != null && m_fontHolders[ ENG_FONT_KEY ].m_isFontLoaded) {
				RestoreFontsOnPrefab( m_targetPrefab, m_englishFonts, m_englisFontAssets );
			}
		}
		#endregion

		#region PRIVATE_FUNCTIONS

		/// <summary>
		/// Includes inactive children. The English set is used whenever the font is not found in the
		/// foreign set, is Arial or is forced to Arial; otherwise the given set is used.
		/// </summary>
		private void RestoreFontsOnPrefab( GameObject prefabMainObj, Dictionary<string, Font> fonsDict, Dictionary<string, TMP_FontAsset> textMeshPropFonts ) {
			FontInfo[] fontInfos = prefabMainObj.GetComponentsInChildren<FontInfo>(true);

			foreach(var fontInfo in fontInfos) {
				// IsFontInfoOk also sets both flags read below. A Text font absent everywhere is
				// marked forceToArial on its FontInfo, so it stays Arial on later restores; a
				// TextMeshPro one is only logged.
				if( !IsFontInfoOk(fontInfo) && m_isFontAbsentInAllDictionaries) {
					if( fontInfo.m_fontName != ARIAL_FONT ) {
						Debug.LogError( "ERROR: Font " + fontInfo.m_fontName + " is absent in all dictionaries! It CANNOT be restored!\nSystem font Arial will be used instead" );
						if( fontInfo.m_isFont ) {
							fontInfo.m_forceToArial = true;
						}
					}
				}

				// A font only in the English set is taken from the English dictionaries, one in
				// the foreign set from the passed ones; a TextMeshPro font missing everywhere
				// finds nothing and keeps its asset.
				bool isEnglishFontNeeded = ( m_isNotFoundInNonEnglishDIctionary || fontInfo.m_fontName == ARIAL_FONT || fontInfo.m_forceToArial );
				if( isEnglishFontNeeded) { // If font is absent in the non-English dictionary, is Arial or is forced to Arial
					RestoreFontOnObject( fontInfo, m_englishFonts, m_englisFontAssets );
				}
				else {
					if( !m_isNotFoundInNonEnglishDIctionary ) {
						RestoreFontOnObject( fontInfo, fonsDict, textMeshPropFonts );
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when the name is in neither set, with null dictionaries counting as
		/// not containing it; if both type flags are set, the TextMeshPro checks overwrite the font
		/// checks.
		/// </summary>
		private bool IsFontInfoOk(FontInfo fontInfo)
		{
			bool result = false;
			m_isNotFoundInNonEnglishDIctionary = false;
			m_isFontAbsentInAllDictionaries = false;

			var fontName = fontInfo.m_fontName;
			if(fontInfo.m_isFont){
				m_isNotFoundInNonEnglishDIctionary = !((m_foreignFonts != null) && m_foreignFonts.ContainsKey(fontName));
				m_isFontAbsentInAllDictionaries = m_isNotFoundInNonEnglishDIctionary && !((m_englishFonts != null) && m_englishFonts.ContainsKey(fontName));
			}
			if(fontInfo.m_isTextMeshPro){
				m_isNotFoundInNonEnglishDIctionary = !((m_foreignFontAssets != null) && m_foreignFontAssets.ContainsKey(fontName));
				m_isFontAbsentInAllDictionaries = m_isNotFoundInNonEnglishDIctionary && !((m_englisFontAssets != null) && m_englisFontAssets.ContainsKey(fontName));
			}

			result = !m_isFontAbsentInAllDictionaries && !m_isFontAbsentInAllDictionaries;
			return result;
		}

		/// <summary>
		/// A Text component is added when m_isFont and none exists; a named font missing from the
		/// given dictionary leaves the current font unchanged.
		/// </summary>
		private void RestoreFontOnObject( FontInfo fontInfo, Dictionary<string, Font> fontsDict, Dictionary<string, TMP_FontAsset> assetsDict) {
			if(fontInfo.m_isFont ) { // Font component
				var fontComponent = fontInfo.gameObject.GetComponent<Text>();
				if( fontComponent == null) {
					fontComponent = fontInfo.gameObject.AddComponent<Text>();
				}

				if(	(fontInfo.m_fontName != ARIAL_FONT) && !fontInfo.m_forceToArial
				){ // Found font in English or Non-English dictionary
					if( (fontsDict != null) && fontsDict.ContainsKey(fontInfo.m_fontName)){
						fontComponent.font = fontsDict[fontInfo.m_fontName];
					}
				} else { // Arial
					// The built-in Arial is loaded once and cached for all later objects.
					if( !m_isArialFontLoaded) {
						m_arialFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf" ) as Font;
						m_isArialFontLoaded = true;
					}
					fontComponent.font = m_arialFont;
				}
			}
			else{ // TextMeshPro component
				// This branch needs m_isTextMeshPro and the asset in the dictionary; otherwise the
				// object is left untouched.
				if((assetsDict != null) && assetsDict.ContainsKey(fontInfo.m_fontName) && fontInfo.m_isTextMeshPro ) {
					var textMeshProComponent = fontInfo.gameObject.GetComponent<TextMeshProUGUI>();
					if( textMeshProComponent == null){
						textMeshProComponent = fontInfo.gameObject.AddComponent<TextMeshProUGUI>();
					}

					textMeshProComponent.font = assetsDict[fontInfo.m_fontName];
					// The shader is found again by name and set on the shared material, which
					// affects every text using it; an unresolved name is only logged.
					var shaderName = textMeshProComponent.fontSharedMaterial.shader.name;
					var shader = Shader.Find(shaderName);
					if(shader != null){
						textMeshProComponent.fontSharedMaterial.shader = shader;
					}else{
						Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + textMeshProComponent.fontSharedMaterial.name);
					}
				}
			}
		}

		#endregion

		#region UNITY_INTERNAL

		private void Awake() {
			m_instance = this;
		}

		/// <summary>
		/// Holders are created here, so wait and restore calls made before Start find m_fontHolders
		/// null.
		/// </summary>
		private void Start() {
			CreateFontHoldersDict();
		}
		#endregion
	}
}
