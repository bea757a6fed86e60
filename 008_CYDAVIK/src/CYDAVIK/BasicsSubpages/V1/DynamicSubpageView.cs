/*
 * Builds a subpage's item list at runtime from a prefab and keeps its header image localized.
 * Initialize must come first, since SetContent and every translation callback read the stored
 * payload. Awake registers the view as a translation observer and OnDestroy removes it; Translate
 * and TranslateBack reload the header sprite for the localized or default language. SetContent
 * reloads the header when it has a title, clears the container, sets up the title audio, then
 * instantiates and fills one item per content entry; a click on an item pauses the title audio and
 * runs a LandingPageIC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Sprites;
using Core.Localization.LinguaFranca.Runtime;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.BasicsSubpages.V1
{
    public class DynamicSubpageView : BindedObject, IMonoListener<LandingPageOC>, ISubpage, ITranslator
	{

		private static SubpageView m_instance;

		public List<GameObject> m_items = new List<GameObject>();

		public GameObject m_container;
		public GameObject m_itemPrefab;
		public Image m_header;
        private BasicsSubpageInfoPayload m_payload;
		[SerializeField]
		private SpritesManager m_spriteManager;
		public static SubpageView Instance
		{
			get
			{
				return m_instance;
			}
			set
			{
				m_instance = value;
			}
		}

		public void Initialize(BasicsSubpageInfoPayload p_payload)
		{
			m_payload = p_payload;
		}

        void Awake(){
			TranslationManager.instance.AddObserver(this);
        }

        void OnDestroy()
        {
			TranslationManager.instance.RemoveObserver(this);
        }

		void ToggleTranslation(Language language){
			if(m_payload.headerTitle != null){
				StartCoroutine(ReplaceSprite("BasicsSubpage/"+ m_payload.headerTitle, language));
			}
		}

		IEnumerator ReplaceSprite(string p_filePath, Language language)
		{
			string device_path = "jar:file://" + Application.dataPath + "!/assets/";
			string filePath = System.IO.Path.Combine(device_path, "locales");
			filePath = System.IO.Path.Combine(filePath, LanguageConverter.ToIsoCode(language));
			filePath = System.IO.Path.Combine(filePath, p_filePath);

			Texture2D texture2D = null;
			if (filePath.Contains("://"))
			{
				WWW www = new WWW(filePath);
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					// On a load error the current header sprite is kept.
					Debug.LogError(www.error);
				}
				else
				{
					texture2D = www.CreateTexture(false, TextureFormat.ARGB32, false);
				}
			}
			if (texture2D != null)
			{
				texture2D.wrapMode = TextureWrapMode.Clamp;
				Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
				// The old sprite is destroyed before being replaced so repeated language switches
				// do not pile up sprite objects.
				GameObject.Destroy(m_header.sprite);
				m_header.sprite = sprite;
			}
		}

		public void SetTitleString(string p_title){}

		public float HandleOC(LandingPageOC command)
		{
			 	return 0f;
		}

		public void SetContent(IList<BasicsSubpageContent> p_list)
		{
			Language language = TranslationManager.instance.currentLanguage;
			if (m_payload.headerTitle != null)
			{
                print("Language set content " + language);
				ToggleTranslation(language);
			}
			int index = 0;

			SubpageTitleSound audioController = null;

			// Unity destroys these at the end of the frame, so old items stay in the container
			// until then.
			DestroyAllChildren(m_container.transform);

			if ((audioController = this.gameObject.GetComponent<SubpageTitleSound>()) == null)
			{
				audioController = this.gameObject.AddComponent<SubpageTitleSound>();
			}

			audioController.SetAudio(m_payload.subpageName + "_title", m_payload.subpageName);

			foreach (BasicsSubpageContent subpage in p_list)
			{
				// Each entry gets a new prefab copy that must have a UIItemCell, an Image child
				// named Image and, optionally, a Text child.
				var instance = GameObject.Instantiate(m_itemPrefab);
				instance.transform.SetParent(m_container.transform, false);
				SetParams(instance, subpage);
				instance.name = "Item";
				SubcribeButons(instance.transform, null);
				// Sprites are looked up by file name without extension, e.g. icons/colors.png is
				// requested as colors.
				instance.transform.Find("Image").GetComponent<Image>().sprite = m_spriteManager.GetSprite(Path.GetFileNameWithoutExtension(subpage.buttonImage));
				if (instance.GetComponentInChildren<Text>() != null)
				{
					var title = subpage.headerTitle;
					// Upper-cases only the first character, e.g. colors becomes Colors;
					// headerTitle must be non-empty here.
					instance.GetComponentInChildren<Text>().text = title[0].ToString().ToUpper() + title.Substring(1, title.Length - 1);
				}
				index++;
			}
		}

		public void Translate()
		{
			ToggleTranslation(TranslationManager.instance.localizedLanguage);
		}

		public void TranslateBack()
		{
			ToggleTranslation(TranslationManager.instance.defaultLanguage);
		}

		void DestroyAllChildren(Transform p_parent)
		{
			foreach (Transform child in p_parent)
			{
				GameObject.Destroy(child.gameObject);
			}
		}

		void SetParams(GameObject p_instance, BasicsSubpageContent p_subpage)
		{
			UIItemCell itemCell = p_instance.GetComponent<UIItemCell>();
			itemCell.subId = p_subpage.id;
			itemCell.subTitle = p_subpage.title;
			itemCell.subButtonImage = p_subpage.buttonImage;
			itemCell.subNavigationId = p_subpage.navigationId;
			itemCell.subActivityID = p_subpage.activityID;
			itemCell.subURL = p_subpage.URL;
			itemCell.subLinkType = p_subpage.linkType;
			itemCell.subGroupActivityName = p_subpage.groupActivityName;
			itemCell.subEventType = p_subpage.eventType;
			itemCell.subAnalyticsId = p_subpage.analyticsId;
			itemCell.subSoundHover = p_subpage.GetSoundHover();
		}

		[BindedHandlerForButton("Item")]
		public void OnButtonClicked()
		{
			this.gameObject.GetComponent<SubpageTitleSound>().Pause();
			// Relies on the event system's selected object being the clicked item, which must
			// carry a UIItemCell.
			UIItemCell itemCell = EventSystem.current.currentSelectedGameObject.GetComponent<UIItemCell>();
			string key = itemCell.subTitle; 
			// The item title, upper-cased, is the command key, e.g. Colors becomes COLORS.
			Facade.instance.Run(new LandingPageIC(key.ToUpper(),itemCell));
		}
	}
}
