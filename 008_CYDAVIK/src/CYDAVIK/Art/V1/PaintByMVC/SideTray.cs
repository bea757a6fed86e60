/*
 * A slide-in toolbox panel for the paint-by activity. It rebuilds its color buttons whenever a
 * palette is selected, then tweens in from the right. The instance is created from a Resources
 * prefab and found again by GameObject name, so its name must stay PREFAB_NAME. The Done button
 * stays disabled until the first color fill. Pressing it ends the activity and plays a sound whose
 * path is fetched from web services. End of activity disables Done and hides the tray. A level
 * change disables Done and updates the level label.
 */
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class SideTray : CYDAVIK.Core.V1.UI.PopInMenu
                           , IMonoListener<SelectPaletteOC>
                           , IMonoListener<EndActivityOC>
                           , IMonoListener<SetLevelDifficultyOC>
                           , IMonoListener<ChangeLayerByColorFillingOC>
    {
        /// <summary>
        /// Panel widths that the view builder applies by device type. The view builder subtracts
        /// the width from the canvas width before fitting the drawing.
        /// </summary>
        public const float TABLET_WIDTH = 182.0f;
        public const float PHONE_WIDTH = 250.0f;

        private const string PREFAB_NAME = "PaintByToolboxPanel";

        private const float TWEEN_IN_DURATION = 0.5f;
        private const float TWEEN_OUT_DURATION = 0.5f;

        /// <summary>
        /// Starting font size for each button, and the upper bound for the shared best-fit maximum.
        /// </summary>
        private const int DEFAULT_FONT_SIZE = 22;
        /// <summary>
        /// When more than five colors are shown, the layout gets a negative left padding of this
        /// width.
        /// </summary>
        private const int SCROLL_BAR_SIZE = 14;
        private const int PADDING_FROM_TOP_BORDER = 20;

        [SerializeField]
        private Transform m_colorButtonsContainer;
        [SerializeField]
        private Button m_tab;
        [SerializeField]
        private Button m_done;
        [SerializeField]
        private TextMeshProUGUI m_levelLabel;

        /// <summary>
        /// Set by the first color fill and cleared by ResetButtonDone. OnDoneButton does nothing
        /// while it is false.
        /// </summary>
        private bool m_firstPainted;
        private bool m_wordsToolbox = false;

        private AssetBundle m_assetBundle;

        private CYDAVIK.UnityAudio.V1.SoundConfigParamObject m_doneSound;

        /// <summary>
        /// The clone is renamed to PREFAB_NAME so that Find can locate it. SetParent with false
        /// keeps the prefab's local layout. The bundle is stored for the color buttons created
        /// later.
        /// </summary>
        public static SideTray Create(Transform parent, AssetBundle assetBundle)
        {
            GameObject prefab = null;

            prefab = Resources.Load<GameObject>(SideTray.PREFAB_NAME);
            GameObject instButtonTray = GameObject.Instantiate<GameObject>(prefab);

            instButtonTray.name = SideTray.PREFAB_NAME;

            SideTray newtray = instButtonTray.GetComponent<SideTray>();

            instButtonTray.transform.SetParent(parent, false);

            newtray.m_assetBundle = assetBundle;

            return newtray;
        }

        /// <summary>
        /// Returns null when no object has that name or the object lacks a SideTray component.
        /// </summary>
        public static SideTray Find()
        {
            GameObject inGameObject = GameObject.Find(PREFAB_NAME);
            SideTray tray = null;

            if (inGameObject != null)
            {
                tray = inGameObject.GetComponent<SideTray>();
            }

            return tray;
        }

        /// <summary>
        /// Declared with new, so it hides the base member of the same name. It is raised when the
        /// tab button is clicked.
        /// </summary>
        new public event Action OnTabButtonClick;
        private void RaiseEvent_OnTabButtonClick()
        {
            if (OnTabButtonClick != null)
            {
                OnTabButtonClick();
            }
        }

        private void Awake()
        {
            // Set before base.Awake runs, so the base setup sees that no close button is required.
            base.m_isCloseButtonRequired = false;

            base.Awake();

            DOTween.Init();
            m_inDirection = Direction.IN_FROM_RIGHT;
            m_outDirection = Direction.OUT_TO_RIGHT;

            m_isInitialized = true;

            var rect = GetComponent<RectTransform>();
            // Moves the panel to world x = 0, keeping its y and z.
            rect.position = new Vector3(0, rect.position.y, rect.position.z);

            m_done.onClick.AddListener(OnDoneButton);
            m_tab.onClick.AddListener(RaiseEvent_OnTabButtonClick);
            // Replaces any serialized container with the ToggleGroup child, which is where the
            // buttons are parented.
            m_colorButtonsContainer = base.GetComponentInChildren<ToggleGroup>().transform;

            GetSoundAssets();
        }

        #region music

        private void GetSoundAssets()
        {
            // The request is asynchronous, so m_doneSound stays null until OnSoundAssetsReceived
            // runs.
            WebServices.V1.WebservicesAssets.Get<WebServices.V1.CYDAVIKWebServicesResponse<WebServices.V1.AssetPathPayload>>(
                "ArtToolBox",
                OnSoundAssetsReceived,
                OnGetAssetsFailed
            );
        }

        private void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for SideTray");
        }

        private void OnSoundAssetsReceived(CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.AssetPathPayload> payload)
        {
            m_doneSound = new UnityAudio.V1.SoundConfigParamObject();
            m_doneSound.m_groupType = UnityAudio.V1.AudioGroupType.ROLLOVER_AUDIO;
            // The clip path is the content URL plus the "done" entry found under the "ArtToolBox"
            // key.
            m_doneSound.m_pathToClip = ActivityControllerBase.contentUrl + payload.m_payload.assetInfo["ArtToolBox"]["done"];
            m_doneSound.m_uniqueId = ActivityControllerBase.BuildAudioUniqueId("done");
            m_doneSound.m_tag = "activitycontrolleraudio";
            UnityAudio.V1.UnityAudioPlayerController.instance.PreloadSound(m_doneSound);
        }
        #endregion

        /// <summary>
        /// Ends the activity before playing the sound. The sound is skipped if the assets have not
        /// arrived yet.
        /// </summary>
        private void OnDoneButton()
        {
            if (m_firstPainted)
            {
                Facade.instance.Run(new EndActivityIC());

                if (m_doneSound != null)
                {
                    UnityAudio.V1.UnityAudioPlayerController.instance.PlaySound(
                        m_doneSound,
                        null);
                }
            }
        }

        public void EnableButtonDone()
        {
            m_done.interactable = true;
        }

        public void ResetButtonDone()
        {
            m_done.interactable = false;
            m_firstPainted = false;
        }

        public override void Show()
        {
            // The base Show is called only while the panel sits left of world x = 0.
            if (transform.position.x < 0)
                base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        protected override void InFromRight()
        {
            base.InFromRight();

            var rect = GetComponent<RectTransform>();

             // Tweens the anchored position to the origin over TWEEN_IN_DURATION seconds.
             rect.DOAnchorPos(new Vector2(0, 0), TWEEN_IN_DURATION, false);
        }

        protected override void OutToRight()
        {
            base.OutToRight();

            RectTransform rect = GetComponent<RectTransform>();

            // Offsets the anchored x by the panel's own width, moving it out to the right.
            rect.DOAnchorPos(new Vector2(rect.rect.width, 0), TWEEN_OUT_DURATION, false);
        }

        private void OnDestroy()
        {
            m_doneSound = null;
        }

        #region IMonoListener
        /// <summary>
        /// Destroy is deferred to the end of the frame, so childCount stays stable during this
        /// loop. The new buttons are added alongside the old ones until those are removed.
        /// </summary>
        public float HandleOC(SelectPaletteOC command)
        {
            for (int i =0; i < m_colorButtonsContainer.childCount; i++)
            {
                var child = m_colorButtonsContainer.GetChild(i);
                Destroy(child.gameObject);
            }

            ColorInfoContainer palette = command.palette;

            m_wordsToolbox = true;

            if (m_wordsToolbox)
            {
                base.GetComponentInChildren<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            }

            List<ColorButton> listColorButton = new List<ColorButton>();
            foreach (SerializableObject obj in palette.children.Values)
            {
                ColorInfo colorInfo = obj as ColorInfo;
                // Each palette child is treated as a ColorInfo and turned into a button that
                // carries its color, name and id.
                ColorButton btn = ColorButton.Create(colorInfo.color, colorInfo.name, DEFAULT_FONT_SIZE, colorInfo.id, m_assetBundle, m_wordsToolbox);
                btn.transform.SetParent(m_colorButtonsContainer);
                btn.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

                listColorButton.Add(btn);
            }
            // Font fitting is deferred to a coroutine so it runs after layout has produced
            // best-fit sizes.
            StartCoroutine(ScaleColorButtonFont(listColorButton));

            MoveColorTrayDown();
            SetButtonPadding(palette.children.Count);
            InFromRight();

            return 0.0f;
        }

        private IEnumerator ScaleColorButtonFont(List<ColorButton> listColorButton)
        {
            // had to add an additionnal wait before scaling the font because sometimes
            // fontSizeUsedForBestFit from textGenerator return a value of 400...
            yield return new WaitForEndOfFrame();

            // Takes the smallest best-fit size, capped at DEFAULT_FONT_SIZE. For example, sizes
            // 22, 18 and 20 give 18, which becomes the maximum for every label so they all match.
            int minFontSize = DEFAULT_FONT_SIZE;;
            foreach(ColorButton colorButton in listColorButton)
            {
                int fontSize = colorButton.GetFontSizeUsedForBestFit();
                Debug.LogError("fontSize = " + fontSize);
                if(fontSize < minFontSize)
                {
                    minFontSize = fontSize;
                }
            }

            foreach(ColorButton colorButton in listColorButton)
            {
                colorButton.SetMaxFontSizeUsedForBestFit(minFontSize);
            }
        }

        private void MoveColorTrayDown()
        {
            ScrollRect scrollRect = base.GetComponentInChildren<ScrollRect>();
            if (scrollRect != null)
            {
                // Layout is forced before and after setting the position, so the scroll view opens
                // at its top, where 1 is the top.
                Canvas.ForceUpdateCanvases();
                scrollRect.verticalNormalizedPosition = 1.0f;
                Canvas.ForceUpdateCanvases();
            }
        }

        private void SetButtonPadding(int colorsCount)
        {
            var layoutGroup = transform.GetComponentInChildren<VerticalLayoutGroup>();

            // More than five colors shifts the buttons left by the scroll bar width. The top
            // padding is the same in both cases.
            if (layoutGroup != null && colorsCount > 5)
            {
                layoutGroup.padding = new RectOffset(-SCROLL_BAR_SIZE, 0, PADDING_FROM_TOP_BORDER, 0);
            }
            else
            {
                layoutGroup.padding = new RectOffset(0, 0, PADDING_FROM_TOP_BORDER, 0);
            }
        }
        
        public void SetLevel(int level)
        {
            m_levelLabel.text = level.ToString();
        }

        public float HandleOC(EndActivityOC command)
        {
            m_done.interactable = false;
            Hide();
            return 0.0f;
        }

        public float HandleOC(SetLevelDifficultyOC command)
        {
            m_done.interactable = false;
            // The difficulty is zero-based but shown one-based, so 0 displays as "1".
            m_levelLabel.text = (command.levelDifficulty + 1).ToString();
            return 0.0f;
        }

        public float HandleOC(ChangeLayerByColorFillingOC command)
        {
            // Only the first fill after a reset enables Done. Later fills change nothing.
            if (!m_firstPainted)
            {
                m_firstPainted = true;
                m_done.interactable = true;
            }
            return 0.0f;
        }
        #endregion // IMonoListener
    }
}
