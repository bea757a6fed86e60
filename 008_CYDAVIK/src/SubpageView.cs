/*
 * Fills a fixed set of pre-placed item objects from a subpage's content list and handles their
 * clicks. Initialize must run before SetContent, which copies each entry into its item's
 * UIItemCell, adds a hold-aware button when the entry has hold audio config, binds the buttons,
 * localizes the labels, then sets up the title audio and scrollbar fading. A click is ignored
 * while the item's button is in rollover state; otherwise it pauses the title audio, logs
 * analytics built by the overridable GetAnalytics, and runs a LandingPageIC. OnDestroy releases
 * audio tagged with the subpage name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

using CYDAVIK.BasicsSubpages;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.Utils.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using BestHTTP.JSON;

using GAF.Core;
using CYDAVIK.UnityAudio.V1;

public class SubpageView : BindedObject, IMonoListener<LandingPageOC>, ISubpage
{
	private static SubpageView m_instance;

	public List<GameObject> m_items = new List<GameObject>();

	public GameObject m_container;

	[SerializeField]
	[TranslationKeyIsValueInInspector("Basics Subpages")]
	private Text m_title;
	protected BasicsSubpageInfoPayload m_payload;

	private CanvasGroup m_canvasGroupScrollbar;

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

	public float HandleOC(LandingPageOC command)
	{
		return 0f;
	}

	public void SetContent(IList<BasicsSubpageContent> p_list)
	{
		int index = 0;
		Language language = TranslationManager.instance.currentLanguage;

		foreach (BasicsSubpageContent subpage in p_list)
		{
			// Items are matched to entries by position, so m_items needs at least as many objects
			// as the list has entries; extra objects are left unchanged.
			GameObject instance = m_items[index].gameObject;

			SetParams(instance, subpage);
			instance.name = "Item";
            ReplaceComponent(subpage, instance);
			SubcribeButons(instance.transform, null);

			if (instance.GetComponentInChildren<Text>() != null)
			{
				// Labels are capitalized only outside an en_US localization language, e.g. colors
				// becomes Colors; headerTitle must be non-empty here.
				if (MarketAndLanguage.GetLocalizationLanguage() != Language.en_US)
				{
					var title = subpage.headerTitle;
					instance.GetComponentInChildren<Text>().text = title[0].ToString().ToUpper() + title.Substring(1, title.Length - 1);
				}

				if (language != Language.en_US)
				{
					// Any non-en_US current language requires a SubpageLanguageText in the item's
					// children.
					instance.GetComponentInChildren<SubpageLanguageText>().Translate();
				}

			}
			index++;
		}

		SubpageTitleSound audioController = null;

		if ((audioController = this.gameObject.GetComponent<SubpageTitleSound>()) == null)
		{
			audioController = this.gameObject.AddComponent<SubpageTitleSound>();
		}

		audioController.SetAudio(m_payload.subpageName + "_title", m_payload.subpageName);

		if (m_container.GetComponent<ScrollRect>() != null)
		{
			// The listener is added on every SetContent call, so repeated calls make ShowScrollbar
			// run more than once per scroll.
			m_container.GetComponent<ScrollRect>().onValueChanged.AddListener(ShowScrollbar);
		}
	}

    private void ReplaceComponent(BasicsSubpageContent itemOnSubpageList, GameObject m_newInstance)
    {
        BasicsButtonBase buttonComponent = m_newInstance.GetComponent<BasicsButtonBase>();

        if(buttonComponent != null)
        {
            Dictionary<string, string> holdAudioConfig = itemOnSubpageList.GetAudioConfig();
            // Only entries with a non-empty hold audio config get the parameter handler; the
            // config is passed on as JSON text under audio_config_hold, e.g. a value 1 arrives as
            // "1" inside that text.
            if(holdAudioConfig.Count > 0)
            {
                var newButton = m_newInstance.AddComponent<BasicsButtonWithParametersHandler>();
                newButton.m_clickAnalytics = itemOnSubpageList.analyticsId;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
            
                parameters.Add("audio_config_hold", Json.Encode(holdAudioConfig));
                newButton.HandleParameters(parameters);
            }
        } 
    }

	private void ShowScrollbar(Vector2 arg0)
	{
		// Stopping by name cancels a pending fade started by name below, so each scroll event
		// restarts the one-second wait.
		StopCoroutine("ScrollbarFade");
		// Requires a Scrollbar child of the container carrying a CanvasGroup.
		m_canvasGroupScrollbar = m_container.transform.Find("Scrollbar").GetComponent<CanvasGroup>();
		m_canvasGroupScrollbar.alpha = 1f;
		StartCoroutine("ScrollbarFade");
	}

	IEnumerator ScrollbarFade()
	{
		yield return new WaitForSeconds(1f);
		// After one quiet second the scrollbar fades from fully visible to transparent over half a
		// second.
		m_canvasGroupScrollbar.DOFade(0f, 0.5f);
	}

	public void SetTitleString(string p_title)
	{
		if (m_title != null)
		{
			m_title.text = p_title;
			// The title object must also carry a SubpageLanguageText.
			m_title.GetComponent<SubpageLanguageText>().Translate();
		}
	}

	void SetParams(GameObject p_instance, BasicsSubpageContent p_subpage)
	{
		UIItemCell itemCell = p_instance.GetComponent<UIItemCell>();
		itemCell.subId = p_subpage.id;
		itemCell.subTitle = p_subpage.title;
		itemCell.subHeaderTitle = p_subpage.headerTitle;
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
		UIItemCell itemCell = EventSystem.current.currentSelectedGameObject.GetComponent<UIItemCell>();

		
		if (itemCell != null)
		{
			BasicsButtonWithParametersHandler buttonBehav = itemCell.gameObject.GetComponent<BasicsButtonWithParametersHandler>();

			bool hasValueInRollOver = false;

			if (buttonBehav != null) //if has value in audio config
			{
				hasValueInRollOver = buttonBehav.RollOverState;
			}
			else //else it has a regular BasicsButtonBase to obtain the rollover state from 
			{
				BasicsButtonBase regularBasicsButtonBehaviour = itemCell.gameObject.GetComponent<BasicsButtonBase>();
				if (regularBasicsButtonBehaviour != null)
				{
					hasValueInRollOver = regularBasicsButtonBehaviour.RollOverState;
				}
			}

			if (!hasValueInRollOver)
			{
				// SubpageTitleSound is added by SetContent, which must have run first.
				this.gameObject.GetComponent<SubpageTitleSound>().Pause();
				string key = itemCell.subTitle;

				// An analytics id equal to the bare placeholder {0} turns click logging off for
				// that item.
				if (itemCell.subAnalyticsId != "{0}")
				{
					BuiltInAnalyticsEvent analyticsEvent = this.GetAnalytics(itemCell);
					AnalyticsReceiver.instance.LogEvent(analyticsEvent);
				}
				Facade.instance.Run(new LandingPageIC(key.ToUpper(), itemCell));
			}
		}
	}

	protected virtual BuiltInAnalyticsEvent GetAnalytics(UIItemCell itemCell)
	{
		// The id is a format string filled with the lower-cased title, e.g. basics_{0}_click with
		// title Colors gives basics_colors_click.
		string analyticsValue = string.Format(itemCell.subAnalyticsId, itemCell.subTitle.ToLower());

		BuiltInAnalyticsEvent analyticsEvent = new BuiltInAnalyticsEvent(AnalyticsEventTypeEnum.CLICK);
		analyticsEvent.kvp.Add("linkName", analyticsValue);

		return analyticsEvent;
	}

	public void Track()
	{

	}

	void OnDestroy(){
		Clean2DSound();
	}

	void OnEnable(){
		
	}

	void Clean2DSound()
	{
		if(UnityAudioPlayerController.instance){
			// Uses the same subpage name that SetContent passed to SetAudio as its second
			// argument.
			UnityAudioPlayerController.instance.ReleaseByTag(m_payload.subpageName);
		}
	}
}
