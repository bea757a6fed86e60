/*
 * Drives one landing-page subpage tile. Initialize must run first: it stores the Subpage, shows
 * its name, refreshes the text's translation component when present, ensures a
 * UISubpageViewButton, and attaches a UIItemCell copied from the subpage. Start binds the tile's
 * buttons and subscribes to translation changes, which rerun the button check; OnDestroy removes
 * that subscription. A click launches a LandingPageIC through the Facade only when the tile's
 * BasicsButtonBase is not in rollover state.
 */
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.Utils.V1;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.V1;
using CYDAVIK.BasicsLandingPage.V1.Payload;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;

namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
    public class UISubpageView : BindedObject, IMonoListener<LandingPageOC>
    {
        [SerializeField]
        [TranslationKeyIsValueInInspector("Basics Main Landing")]
        private TextMeshProUGUI m_text;

        private Subpage m_subpage;

        public void Initialize(Subpage p_subpage)
        {
            m_subpage = p_subpage;

            m_text.text = p_subpage.name;

            if (m_text.GetComponent<TextToTranslate_BasicsLandingPage>() != null)
            {
                m_text.GetComponent<TextToTranslate_BasicsLandingPage>().RefreshDumpKeyAndTranslate();
            }

            UpdateRolloverAudio(p_subpage);

            // Added on every Initialize call, so initializing the same tile twice leaves two
            // UIItemCell components.
            UIItemCell itemCell = this.gameObject.AddComponent<UIItemCell>();
            itemCell.subId = p_subpage.id;
            itemCell.subAnalyticsId = p_subpage.analyticsId;
            itemCell.subSoundHover = p_subpage.soundHover;
            itemCell.subButtonImage = p_subpage.buttonImg;
            itemCell.subNavigationId = p_subpage.navigationId;
            itemCell.subURL = p_subpage.navigationId;
            itemCell.subLinkType = p_subpage.linkType;
        }

        private void UpdateRolloverAudio(Subpage subpage)
        {
            if (subpage == null)
            {
                Debug.LogError("Cannot update rollover audio without a subpage.");
                return;
            }

            // The null check keeps repeated calls from translation changes from stacking extra
            // UISubpageViewButton components.
            if (this.gameObject.GetComponent<UISubpageViewButton>() == null)
            {
                this.gameObject.AddComponent<UISubpageViewButton>();
            }
        }

        void Start()
        {
            SubcribeButons(null, null);
            // Paired with the removal in OnDestroy so the translation manager does not keep
            // calling a destroyed view.
            TranslationManager.instance.m_observerDelegates += ToggleTranslation;
        }

        void OnDestroy()
        {
            TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
        }

        public float HandleOC(LandingPageOC command)
        {
            return 0f;
        }

        private void ToggleTranslation(Language language)
        {
            UpdateRolloverAudio(m_subpage);
        }

        public void TrackAnalyticsEvent()
        {
        }

        [BindedHandlerForButton("Activity")]
        public void OnButtonClicked()
        {
            // Without a BasicsButtonBase on this object the click does nothing.
            BasicsButtonBase basicBtn = this.GetComponent<BasicsButtonBase>();

            if (basicBtn != null)
            {
                // A click arriving while the button reports rollover state is ignored, so it
                // neither logs nor navigates.
                if (!basicBtn.RollOverState)
                {
                    AnalyticsReceiver.instance.LogClickEvent(m_subpage.analyticsId);
                    LandingPageIC newCommand = new LandingPageIC(m_subpage.pageType, this.GetComponent<UIItemCell>());
                    Facade.instance.Run(newCommand);
                }
            }
        }

        public void Track()
        {
        }
    }
}
