/*
 * Animates a two-page book spread. m_currentFlip counts spreads from 0, closed on the front cover,
 * up to Pages.Length / 2, closed on the back cover. Each turn is a progress value from 0 to 1 that
 * becomes shader cut lines, leaf rotation, cover skew, border sizes and the book's horizontal
 * position. OnPageRightClick or OnPageLeftClick must run first: they set the direction, move the
 * counter and park the affected BookAnimation objects on the turning and revealed pages.
 * FinishPageChange then drives progress up to 1, or CancelPageChange runs it back to 0.
 * OnPageFlipFinish then settles pages and animations, and audio time and the footer slider enter
 * through UpdateTime.
 */
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayerUI.V1.Util;
using CYDAVIK.DalneTia.UserData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Book
{
    /// <summary>
    /// SetFooter, SetHighlightPlayer and the animationManager setter must run before UpdateTime,
    /// the click methods or FinishPageChange, because those members are dereferenced directly.
    /// PagesLoader, PageInput, BookBorderAnimator and ShadowAnimator are fetched with GetComponent
    /// from the same GameObject, so the prefab has to carry them.
    /// </summary>
    public class PageFlipAnimator : MonoBehaviour
    {
        /// <summary>
        /// Chosen by OnPageRightClick (FOWARD) or OnPageLeftClick (BACKWARD). It is then read by
        /// UpdateProgress, OnPageChangeCancelled and OnPageFlipFinish to pick the mirrored code
        /// path and to decide how to undo the counter change on cancel.
        /// </summary>
        public enum ePageDirection
        {
            FOWARD,
            BACKWARD
        }

        public const string PREFAB_NAME = "pageflipanimator_prefab_bookplayer";
        /// <summary>
        /// Create looks up the parent by this name with GameObject.Find and also hands that object
        /// to the BookResizer; INSTANCE_NAME renames the clone.
        /// </summary>
        public const string CONTAINER_NAME = "BookContainer";
        public const string INSTANCE_NAME = "PageFlipAnimatorInstance";
        /// <summary>
        /// Anchored Y that Initialize gives the middle cover border before any flip runs.
        /// </summary>
        public const float COVER_ORIGINAL_POSITION = -268f;
        /// <summary>
        /// Multiplier for the elevation factor computed during flips. At factor 1 the middle border
        /// is skewed by 10 and the page container and spine are raised by 10.
        /// UpdatePageFlipBackward also uses it in its fold angle, 45 + 10 × progress degrees.
        /// </summary>
        public const float COVER_ELEVATION = 10f;
        /// <summary>
        /// Base Y values for the page container and the middle spine; each layout step adds
        /// COVER_ELEVATION × elevation to them, e.g. elevation 0.5 puts the container at 111 and
        /// the spine at 9.
        /// </summary>
        public const float PAGE_CONTAINER_ORIGINAL_POSITION = 106f;
        public const float MIDDLE_SPINE_ORIGINAL_POSITION = 4f;
        /// <summary>
        /// Degrees of username rotation per unit of elevation. FinishPageChange also adds this
        /// value, as seconds, to the audio time it computes for the new flip.
        /// </summary>
        public const float USERNAME_ROTATION = 0.2f;
        public const float USERNAME_ROTATED_POSITION = 30.0f;
        /// <summary>
        /// Username Y is this minus 2 × elevation, so elevation 1 gives 30 and elevation 0 gives
        /// 32.
        /// </summary>
        public const float USERNAME_ORIGINAL_POSITION = 32f;
        public const float BORDER_HEIGHT_SMALL = 516f;
        /// <summary>
        /// Added to a 520 base height in proportion to flip progress, and used as 2 × (4 / 2) = 4
        /// units of side-border Y shift per unit of elevation around 262.
        /// </summary>
        public const float BORDER_HEIGHT_INCREASE = 4f;
        public const float SIDE_BORDER_SMALLER_WIDTH = 0.0f;
        /// <summary>
        /// Total width shared by the left and right side borders; SetSideBorderWidth gives the left
        /// its share and the right the remainder, so the two always sum to 29.
        /// </summary>
        public const float SIDE_BORDER_BIGGER_WIDTH = 29f;
        /// <summary>
        /// X position written to both bottom borders whenever SetBottomBorderWidth sets their
        /// widths directly.
        /// </summary>
        public const float SIDE_BORDER_ORIGINAL_X = 185.0f;
        /// <summary>
        /// Bottom border widths range over 407 to 411 and heights over 11 to 19 as the reader moves
        /// through the book. EXTRA_WIDTH is added on top, except on the closed spreads, and is
        /// faded in or out on the spreads next to the covers.
        /// </summary>
        public const float BOTTOM_BORDER_SMALLER_WIDTH = 407f;
        public const float BOTTOM_BORDER_BIGGER_WIDTH = 411f;
        public const float BOTTOM_BORDER_SMALLER_HEIGHT = 11.0f;
        public const float BOTTOM_BORDER_BIGGER_HEIGHT = 19.0f;
        public const float BOTTOM_BORDER_EXTRA_WIDTH = 6.0f;
        public const float MIDDLE_COVER_WIDTH = 22f;
        public const float MAX_COVER_PERPECTIVE_INC = 35f;
        /// <summary>
        /// Seconds a turn takes from progress 0 to 1; OnPageChangeCoroutine adds deltaTime / 0.6
        /// per frame, so a turn released at 0.4 finishes in about 0.36 s.
        /// </summary>
        public const float TIME_TO_FLIP_PAGE = 0.6f;
        /// <summary>
        /// Height SetNonRoundedBorder restores on the middle cover border; SetRoundedBorder shrinks
        /// it to 272.
        /// </summary>
        public const float MIDLE_BORDER_ORIGINAL_HEIGHT = 544f;
        public const float INITIAL_X_COVER_BORDER_FRONT = -6.0f;
        public const float INITIAL_X_COVER_BORDER_BACK = 22f;
        /// <summary>
        /// X positions of the page container and spine returned by GetContainerPositionX: fixed
        /// values for the closed covers and the two spreads next to them, with INITIAL and FINAL
        /// bounding the linear spacing of the middle spreads.
        /// </summary>
        public const float CONTAINER_POSITION_CLOSED_FRONT = -5f;
        public const float CONTAINER_POSITION_CLOSED_BACK = 22f;
        public const float CONTAINER_POSITION_FIRST_FLIP = -6f;
        public const float CONTAINER_POSITION_LAST_FLIP = 20.7f;
        public const float CONTAINER_POSITION_INITIAL = -6f;
        public const float CONTAINER_POSITION_FINAL = 18.6f;
        /// <summary>
        /// Inspector materials that Initialize clones once per page, so setting a shader float on
        /// one page does not touch another. On low-end devices the shader references are cleared
        /// and the first three materials are rebuilt from the UI/Default shader.
        /// </summary>
        public Material m_material;
        public Material m_shadowMaterial;
        public Material m_NOshadowMaterial;
        public Material m_quadShadowMaterial;
        public Material m_quadNOShadowMaterial;
        public Shader m_shader;
        public Shader m_shadowShader;
        public Shader m_NOshadowShader;
        public Shader m_quadShadowShader;
        public Shader m_quadNOShadowShader;
        /// <summary>
        /// Left-side page objects: m_pageLeft is the settled page, m_pageLeftAnimated is the leaf
        /// that turns during a backward flip and m_pageLeftNew is the page revealed beneath it. The
        /// highlight container is reparented between pages, and the animation container holds
        /// inactive BookAnimation objects.
        /// </summary>
        public GameObject m_pageLeft;
        public GameObject m_pageLeftNew;
        public GameObject m_pageLeftAnimated;
        public GameObject m_pageHighlightContainerLeft;
        public GameObject m_pageAnimationContainerLeft;
        public GameObject m_userName;
        /// <summary>
        /// Right-side counterparts: m_pageRightAnimated turns during a forward flip and
        /// m_pageRightNew receives the animations of the page that becomes the right page once the
        /// flip ends.
        /// </summary>
        public GameObject m_pageRight;
        public GameObject m_pageRightNew;
        public GameObject m_pageRightAnimated;
        public GameObject m_pageHighlightContainerRight;
        public GameObject m_pageAnimationContainerRight;
        /// <summary>
        /// Replaced in Initialize by the PagesLoader found on the same GameObject.
        /// </summary>
        public PagesLoader m_pageLoader;
        public JsonBook m_bookData;
        /// <summary>
        /// When set, and the audio player has not disabled it, reaching the next flip through audio
        /// pauses playback instead of turning the page, and UpdateHighlights caps highlight time at
        /// the page's break.
        /// </summary>
        public bool m_shouldPauseAfterPageFinish;
        [HideInInspector]
        public AnimationManager m_animationManager;
        /// <summary>
        /// True from the start of a turn or cancel coroutine until OnPageFlipFinish clears it.
        /// </summary>
        public bool m_isFlipping = false;
        public GameObject m_pageContainer;
        public FrontCoverController m_FrontCoverController;
        public BackCoverController m_BackCoverController;
        public GameObject m_coverBorderMiddle;
        public GameObject m_coverSpineMiddle;
        /// <summary>
        /// Sibling anchors: a cover controller takes m_afterPageContainer's sibling index while it
        /// turns across a spread and m_beforePageContainer's index once the book settles on the
        /// spread next to it.
        /// </summary>
        public Transform m_beforePageContainer;
        public Transform m_afterPageContainer;
        public GameObject m_coverEdge;
        /// <summary>
        /// Set by CheckIfIsCover; when true the progress methods hand control to the cover
        /// controllers instead of animating a paper leaf.
        /// </summary>
        public bool m_isCoverFlip = false;
        /// <summary>
        /// Swapped onto both cover controllers' Image by SetRoundedBorder and SetNonRoundedBorder.
        /// </summary>
        public Sprite m_CoverImageRounded;
        public Sprite m_CoverImageNonRounded;

        private ePageDirection m_page_direction;
        /// <summary>
        /// Animations parked on the revealed and turning pages by the click methods.
        /// OnPageFlipFinish moves them onto the settled pages, or back into the holding containers
        /// on cancel, and the UpdatePageFlip methods feed the turning lists new cut lines each
        /// frame.
        /// </summary>
        private List<BookAnimation> m_newPageRightAnimList;
        private List<BookAnimation> m_newPageLeftAnimList;
        private List<BookAnimation> m_pageRightAnimatedAnimList;
        private List<BookAnimation> m_pageLeftAnimatedAnimList;
        private UIFooterManager m_footer;
        /// <summary>
        /// Spread index, 0 to Pages.Length / 2. Spread f shows page 2f − 1 on the left and page 2f
        /// on the right, e.g. spread 4 shows pages 7 and 8.
        /// </summary>
        private int m_currentFlip;
        /// <summary>
        /// Direction of the last slider jump, passed to VerifyBookPosition so the book slides from
        /// the matching side.
        /// </summary>
        private bool m_draggingSlideIsFoward;
        /// <summary>
        /// Handle of the running turn coroutine, kept so a new FinishPageChange can stop the
        /// previous one.
        /// </summary>
        private Coroutine m_currentOnPageChangeCoroutine;
        private BookplayerAudioPlayer m_audioPlayer;
        private BookBorderAnimator m_borderAnimator;
        private PageInput m_pageInput;
        private string m_usernameFromUser = string.Empty;
        /// <summary>
        /// Starts false, so the UpdateCoverSprite(0, true) call at the end of Initialize applies
        /// the rounded sprites; the two setters act only when this flag disagrees with the
        /// requested state.
        /// </summary>
        private bool m_usingRoundedBorder = false;
        private HighlightPlayer m_highlightPlayer;

        /// <summary>
        /// Children named PageTxt, passed to the border animator so bottom-border heights follow
        /// the page text.
        /// </summary>
        private GameObject m_pageLeftText;
        private GameObject m_pageRightText;
        private GameObject m_pageRightNewText;

        [HideInInspector]
        public Skew m_coverEdgeSkew;
        private Skew m_coverBorderMiddleSkew;

        private RawImage m_coverContentsBackRawImage;
        [HideInInspector]
        public RawImage m_pageRightRawImage;
        [HideInInspector]
        public RawImage m_pageRightTextRawImage;
        [HideInInspector]
        public RawImage m_pageRightAnimatedRawImage;
        private RawImage m_pageRightAnimatedTextRawImage;
        [HideInInspector]
        public RawImage m_pageRightNewRawImage;
        [HideInInspector]
        public RawImage m_pageRightNewTextRawImage;
        [HideInInspector]
        public RawImage m_pageLeftRawImage;
        [HideInInspector]
        public RawImage m_pageLeftAnimatedRawImage;
        private RawImage m_pageLeftAnimatedTextRawImage;
        private RawImage m_pageLeftNewRawImage;
        [HideInInspector]
        public float m_achoredPositionFix = 17.0f;

        /// <summary>
        /// Set by UpdateProgress once a turn passes 0.025 progress and cleared below that.
        /// </summary>
        public bool m_stopAnims;

        public PageInput PageInput
        {
            get { return m_pageInput; }
        }


        /// <summary>
        /// Clones the page-flip prefab from UIMainManager's prefab set under the BookContainer
        /// object, renames it and runs Initialize before the BookResizer gets its parent. The
        /// PageFlipAnimator component on the clone is returned.
        /// </summary>
        public static PageFlipAnimator Create( JsonBook p_bookData, BookplayerAudioPlayer p_audioPlayer )
        {

            GameObject l_prefab = GameObject.Instantiate( UIMainManager.m_uiPrefabs.m_uiPageFlipAnimator ) as GameObject;

            l_prefab.transform.SetParent( GameObject.Find( CONTAINER_NAME ).transform, false );
            l_prefab.name = INSTANCE_NAME;

            l_prefab.GetComponent<PageFlipAnimator>().Initialize( p_bookData, p_audioPlayer );
            l_prefab.GetComponent<BookResizer>().m_parent = GameObject.Find( CONTAINER_NAME );

            return l_prefab.GetComponent<PageFlipAnimator>();
        }

        /// <summary>
        /// Wires book data and audio, builds per-page materials, caches components and puts the
        /// book into the closed front-cover layout at flip 0. Each shader float set here lands on
        /// the clone made a few steps earlier, so the material cloning has to come first.
        /// </summary>
        public void Initialize( JsonBook p_bookData, BookplayerAudioPlayer p_audioPlayer )
        {
            m_bookData = p_bookData;
            m_audioPlayer = p_audioPlayer;

            Debug.Log ("m_bookData.Color = " + m_bookData.Color);
            // On low-end devices the shader references are cleared and the plain, shadow and
            // no-shadow materials become UI/Default, so the clones below carry no page-curl
            // shading.
            if (CYDAVIK.BookPlayer.V1.AssetBundle.BookContentManager.instance.IsLowEndDevice ()) {
                m_shader = null;
                m_shadowShader = null;
                m_NOshadowShader = null;
                m_quadShadowShader = null;
                m_quadNOShadowShader = null;

                m_material = new Material (Shader.Find ("UI/Default"));
                m_shadowMaterial = new Material (Shader.Find ("UI/Default"));
                m_NOshadowMaterial = new Material (Shader.Find ("UI/Default"));
            }


            // The animated pages' text images are looked up by path below, while these three text
            // objects are kept as fields for the border code.
            m_pageLeftText = m_pageLeft.transform.Find("PageTxt").gameObject;
            m_pageRightText = m_pageRight.transform.Find("PageTxt").gameObject;
            m_pageRightNewText = m_pageRightNew.transform.Find("PageTxt").gameObject;

            m_pageRightRawImage = m_pageRight.GetComponent<RawImage>();
            m_pageRightTextRawImage = m_pageRightText.GetComponent<RawImage>();
            m_pageRightAnimatedRawImage = m_pageRightAnimated.GetComponent<RawImage>();
            m_pageRightAnimatedTextRawImage = m_pageRightAnimated.transform.Find("PageTxt").GetComponent<RawImage>();
            m_pageRightNewRawImage = m_pageRightNew.GetComponent<RawImage>();
            m_pageRightNewTextRawImage = m_pageRightNewText.GetComponent<RawImage>();
            m_pageLeftRawImage = m_pageLeft.GetComponent<RawImage>();
            m_pageLeftAnimatedRawImage = m_pageLeftAnimated.GetComponent<RawImage>();
            m_pageLeftAnimatedTextRawImage = m_pageLeftAnimated.transform.Find("PageTxt").GetComponent<RawImage>();
            m_pageLeftNewRawImage = m_pageLeftNew.GetComponent<RawImage>();

            // Cover controllers get the same book data and a back reference before any colour or
            // state calls reach them.
            m_FrontCoverController.Initialize(m_bookData, this);
            m_BackCoverController.Initialize(m_bookData, this);

            // The book's hex colour tints the middle border, cover edge and spine. The spine is
            // then hidden until a layout step needs it.
            Color cor = ColorUtils.HexToColor(m_bookData.Color);
            m_coverBorderMiddle.GetComponent<Image>().color = cor;
            m_coverEdge.GetComponent<Image>().color = cor;
            m_coverSpineMiddle.GetComponent<Image>().color = cor;
            m_coverSpineMiddle.SetActive(false);
            
            m_usernameFromUser = UserDataManager.instance.GetCurrentUser().m_firstname;
            m_userName.GetComponent<Text>().text = m_usernameFromUser;

            
            // Static pages share one cloned material between the page image and its PageTxt child,
            // so one SetFloat drives both.
            m_pageLeftRawImage.material = Instantiate(m_material);
            m_pageLeft.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageLeftRawImage.material;
            
            m_pageLeftNewRawImage.material = Instantiate(m_material);
            m_pageLeftNew.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageLeftNewRawImage.material;

            m_pageLeftAnimatedRawImage.material = Instantiate(m_shadowMaterial);
            // The turning leaves get a separate Material copy for their text, because the flip
            // code writes text-specific values such as ApplyCut and HideCompletely that must not
            // hit the page image.
            m_pageLeftAnimated.transform.Find("PageTxt").GetComponent<RawImage>().material = new Material(m_pageLeftAnimatedRawImage.material);

            m_pageRightRawImage.material = Instantiate(m_material);
            m_pageRight.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageRightRawImage.material;
            
            m_pageRightNewRawImage.material = Instantiate(m_material);
            m_pageRightNew.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageRightNewRawImage.material;

            m_pageRightAnimatedRawImage.material = Instantiate(m_shadowMaterial);
            m_pageRightAnimated.transform.Find("PageTxt").GetComponent<RawImage>().material = new Material(m_pageRightAnimatedRawImage.material);

            // If the shadow material reports the IsFallback tag as "true", with fallback shaders
            // searched, the four static pages switch to no-shadow clones while the turning leaves
            // keep the shadow material.
            if (m_pageRightAnimatedRawImage.material.GetTag("IsFallback", true, "false") == "true") {

                Debug.Log ("############################################");
                Debug.Log ("Activate FALLBACK");
                Debug.Log ("Activate FALLBACK");
                Debug.Log ("Activate FALLBACK");
                Debug.Log ("Activate FALLBACK");
                Debug.Log ("Activate FALLBACK");
                Debug.Log ("Activate FALLBACK");
                Debug.Log ("############################################");

                m_pageLeftRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageLeft.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageLeftRawImage.material;

                m_pageLeftNewRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageLeftNew.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageLeftNewRawImage.material;

                m_pageRightRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageRight.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageRightRawImage.material;

                m_pageRightNewRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageRightNew.transform.Find("PageTxt").GetComponent<RawImage>().material = m_pageRightNewRawImage.material;
            }

            // load and setup background assets
            m_pageLoader = GetComponent<PagesLoader>();
            // PagesLoader must know the book before OnPageFlipFinish below asks it to load the
            // pages for flip 0.
            m_pageLoader.SetBookData( m_bookData );

            m_pageLeft.SetActive( false );

            // page input
            m_pageInput = GetComponent<PageInput>();
            // PageInput gets the audio player and this animator so drag input can call back into
            // the click and finish methods.
            m_pageInput.SetAudioPlayer( m_audioPlayer );
            m_pageInput.SetPageFlipAnimator( this );

            // Settles pages, highlight containers and animations for the still-zero m_currentFlip
            // before the closed-book overrides that follow.
            OnPageFlipFinish( false, true );

            // Masking stays off while the book rests; the click methods switch it on for the
            // length of a turn and OnPageFlipFinish switches it off again.
            m_pageContainer.GetComponent<Mask>().enabled = false;
            m_pageContainer.GetComponent<Image>().enabled = false;

            m_currentFlip = 0;

            m_pageRight.SetActive(false);

            GeneralUtils.SetAncPosY(m_coverBorderMiddle.GetComponent<RectTransform>(), COVER_ORIGINAL_POSITION);

            // Closed front layout: only the right side and bottom-right borders show, at the
            // larger bottom size and side width.
            m_borderAnimator = GetComponent<BookBorderAnimator>();
            m_borderAnimator.SetLeftVisible(false);
            m_borderAnimator.SetRightVisible(true);

            m_borderAnimator.SetBottomLeftVisible (false);
            m_borderAnimator.SetBottomRightVisible (true);
            m_borderAnimator.SetBottomRightWidth (BOTTOM_BORDER_BIGGER_WIDTH);
            m_borderAnimator.SetBottomRightHeight(BOTTOM_BORDER_BIGGER_HEIGHT, m_pageRightText, 18.0f);
            m_borderAnimator.SetRightWidth(SIDE_BORDER_BIGGER_WIDTH);

            // Only the right cover shadow is visible at first, 400 wide at the
            // m_achoredPositionFix offset. The left shadow is pre-positioned at x = 20 for when it
            // is shown.
            GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
            RectTransform l_leftshadowPos = GetComponent<ShadowAnimator>().m_leftCoverShadow.GetComponent<RectTransform>();
            l_leftshadowPos.anchoredPosition = new Vector2(20, l_leftshadowPos.anchoredPosition.y);
            GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
            RectTransform l_rightshadowPos = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>(); ;
            l_rightshadowPos.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightshadowPos.anchoredPosition.y);
            l_rightshadowPos.sizeDelta = new Vector2(400, l_rightshadowPos.sizeDelta.y);

            ResetPageShaders();

            // Settled pages get their inner shadow on the spine side, the right edge for left
            // pages and the left edge for right pages. MaxDist 0.029 is paired with its
            // reciprocal, 1 / 0.029 ≈ 34.483, the same pair the flip code restores at progress 1.
            BookplayerShaderUtils.SetFloat(m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0.0f);
            BookplayerShaderUtils.SetFloat(m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 1.0f);
            BookplayerShaderUtils.SetFloat(m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
            BookplayerShaderUtils.SetFloat(m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
            BookplayerShaderUtils.SetFloat(m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

            BookplayerShaderUtils.SetFloat(m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0.0f);
            BookplayerShaderUtils.SetFloat(m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 1.0f);
            BookplayerShaderUtils.SetFloat(m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
            BookplayerShaderUtils.SetFloat(m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
            BookplayerShaderUtils.SetFloat(m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

            BookplayerShaderUtils.SetFloat(m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1.0f);
            BookplayerShaderUtils.SetFloat(m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 0.0f);
            BookplayerShaderUtils.SetFloat(m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
            BookplayerShaderUtils.SetFloat(m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
            BookplayerShaderUtils.SetFloat(m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

            BookplayerShaderUtils.SetFloat(m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1.0f);
            BookplayerShaderUtils.SetFloat(m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 0.0f);
            BookplayerShaderUtils.SetFloat(m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
            BookplayerShaderUtils.SetFloat(m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
            BookplayerShaderUtils.SetFloat(m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

            m_coverEdgeSkew = m_coverEdge.GetComponent<Skew>();
            m_coverBorderMiddleSkew = m_coverBorderMiddle.GetComponent<Skew>();
            // The middle border starts at full left-side elevation, matching the skew
            // UpdatePageState uses for flip 0.
            m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION, 0);

            // The cover edge is pivoted at its centre and anchored to the middle of its parent's
            // right edge.
            m_coverEdge.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            m_coverEdge.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            m_coverEdge.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            UpdateCoverSprite(0, true);
        }

        /// <summary>
        /// Create calls Initialize right after instantiation, so this runs afterwards and places
        /// the book at −190 × scale + 20, e.g. x = −170 at scale 1.
        /// </summary>
        private void Start()
        {
            Vector2 l_currentpos = GetComponent<RectTransform>().anchoredPosition;
            float l_escalex = GetComponent<RectTransform>().localScale.x;
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-190 * l_escalex + 20, l_currentpos.y);
        }

        /// <summary>
        /// Write-only; must be set before any flip, because the click methods, UpdateProgress and
        /// UpdatePageState use it directly.
        /// </summary>
        public AnimationManager animationManager
        {
            set
            {
                m_animationManager = value;
            }
        }

        public int CurrentFlip
        {
            get
            {
                return m_currentFlip;
            }
        }

        public void SetHighlightPlayer( HighlightPlayer player )
        {
            m_highlightPlayer = player;
        }

        public void SetFooter( UIFooterManager p_footer )
        {
            m_footer = p_footer;
        }

        /// <summary>
        /// Converts an audio time into a spread. The audio path animates one turn toward it, and
        /// the slider path jumps straight to it and lays the spread out with no animation.
        /// </summary>
        public void UpdateTime( float p_time, bool p_fromAudioPlayer )
        {
            // A time from the slider while the scrubber is not being dragged ends any page drag
            // still in progress.
            if (!p_fromAudioPlayer)
            {
                if (!m_footer.m_audioSlider.m_changingScrubber)
                {
                    m_pageInput.EndDrag();
                }
            }

            int l_newFlipCount = BookUtils.GetCurrentFlipByTime( m_bookData, p_time );

            if ( p_fromAudioPlayer )
            {
                // push forward the flip
                if ( m_audioPlayer.isPlaying )
                {
                    // Only a playing player pushes flips; a paused one never turns pages here.
                    if ( l_newFlipCount > m_currentFlip )
                    {
                        if ( VerifyPauseAfterPage() )
                        {
                            return;
                        }

                        // The counter is set one short so OnPageRightClick's increment lands on
                        // the target. For example, from flip 3 with audio in flip 5 the counter
                        // becomes 4 and one animated turn reaches 5.
                        m_currentFlip = l_newFlipCount - 1;

                        OnPageRightClick();

                        // FinishPageChange is called without fromInput, so it does not move the
                        // audio or resume it; PageInput.Changing stays true until the turn's
                        // finish callback clears it.
                        m_audioPlayer.m_pausedByPageFlip = true;
                        m_pageInput.Changing = true;
                        FinishPageChange( 0.0f, 
                                          () =>
                                          {
                                              m_pageInput.Changing = false;
                                          });
                    }
                    else if ( l_newFlipCount < m_currentFlip )
                    {
                        // Mirror of the forward case: from flip 5 with audio in flip 2 the counter
                        // becomes 3 and OnPageLeftClick lowers it to 2.
                        m_currentFlip = l_newFlipCount + 1;

                        OnPageLeftClick();

                        m_audioPlayer.m_pausedByPageFlip = true;
                        m_pageInput.Changing = true;
                        FinishPageChange( 0.0f, 
                                          () =>
                                          {
                                              m_pageInput.Changing = false;
                                          } );
                    }
                }
            }
            else
            {
                // this means slider changed
                if ( m_currentFlip != l_newFlipCount )
                {
                    // The slider direction is updated only when the spread changes, so a scrub
                    // inside one spread keeps the previous direction for the position update
                    // below.
                    if ( m_currentFlip > l_newFlipCount )
                    {
                        m_draggingSlideIsFoward = false;
                    }
                    else
                    {
                        m_draggingSlideIsFoward = true;
                    }
                }
                // The slider path applies the target at once. OnPageFlipFinish gets
                // p_fromAudioPlayer false, so animations are not rewound, and UpdatePageState, the
                // shadows and VerifyBookPosition snap to progress 1.
                m_currentFlip = l_newFlipCount;
                OnPageFlipFinish(false, p_fromAudioPlayer);
                m_pageLoader.LoadCurrentPagesByFlipCount(m_currentFlip);
                UpdatePageState();
                GetComponent<ShadowAnimator>().GoToFinalPosition(m_currentFlip, m_bookData.Pages.Length / 2);
                VerifyBookPosition(1f, m_draggingSlideIsFoward);

            }
        }

        /// <summary>
        /// Returns true whenever pause-after-page is on and not disabled by the player, which tells
        /// UpdateTime to hold the current spread. Audio is paused only if it is actually playing.
        /// </summary>
        public bool VerifyPauseAfterPage()
        {
            if ( m_shouldPauseAfterPageFinish &&
                 !m_audioPlayer.m_disablePauseAfterPage )
            {
                if ( m_audioPlayer.IsAudioPlaying() )
                {
                    m_audioPlayer.Pause(false);
                    // Highlights are pushed to just before the break of page 2 × flip, the current
                    // right page; scaling by 0.999 turns a break at 12.0 into 11.988.
                    m_highlightPlayer.UpdateHighlights( m_bookData.Pages[ m_currentFlip * 2 ].BreakPos.Value * 0.999f );
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Slides the whole book horizontally by up to 190 units times its X scale as cover
        /// progress goes from 0 to 1. At flip 0 moving forward the x goes from −190 × scale to 0,
        /// e.g. −142.5 at scale 1 and progress 0.25; moving backward it goes from 0 to −190 ×
        /// scale.
        /// </summary>
        public void VerifyBookPosition( float p_coverProgress, bool p_isForward = true )
        {
            Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
            float escala = GetComponent<RectTransform>().localScale.x;

            if ( m_currentFlip <= 0)
            {
                if (p_isForward)
                {
                    GetComponent<RectTransform>().anchoredPosition = new Vector2(-190 * escala * (1 - p_coverProgress), pos.y);
                }
                else
                {
                    GetComponent<RectTransform>().anchoredPosition = new Vector2(-190 * escala *  p_coverProgress, pos.y);
                }
            }
            else if (m_currentFlip == m_bookData.Pages.Length / 2)
            {
                // On the closed back cover the book moves right, reaching x = 190 × scale at
                // progress 1.
                GetComponent<RectTransform>().anchoredPosition = new Vector2(190 * escala * p_coverProgress, pos.y);
            }
            else
            {
                // Middle spreads end at x = 0 at progress 1, starting from −190 × scale going
                // forward or +190 × scale going backward.
                if (p_isForward)
                {
                    GetComponent<RectTransform>().anchoredPosition = new Vector2(-190 * escala * (1 - p_coverProgress), pos.y);
                }
                else
                {
                    GetComponent<RectTransform>().anchoredPosition = new Vector2(190 * escala * (1 - p_coverProgress), pos.y);
                }
            }
        }

        /// <summary>
        /// Marks turns that swing a cover. The click methods call it with the lower of the two
        /// flips, before the increment or after the decrement. For 20 pages that is flip 0 (front
        /// cover) or flip (20 − 1) / 2 = 9 (back cover).
        /// </summary>
        private void CheckIfIsCover()
        {
            if (m_currentFlip == 0 || m_currentFlip == (m_bookData.Pages.Length - 1) / 2)
            {
                m_isCoverFlip = true;
            }
            else
            {
                m_isCoverFlip = false;
            }
        }

        /// <summary>
        /// Prepares a forward turn and returns true, or false when the book is already closed on
        /// the back cover. The visible motion only starts when FinishPageChange or drag input
        /// drives progress.
        /// </summary>
        public bool OnPageRightClick()
        {
            // Masking is switched on before the turning leaf appears, and OnPageFlipFinish
            // switches it off.
            m_pageContainer.GetComponent<Mask>().enabled = true;
            m_pageContainer.GetComponent<Image>().enabled = true;

            // Animation state is synced to the current audio time before the pages' animations are
            // moved under other parents.
            m_animationManager.UpdateTime( m_audioPlayer.GetCurrentAudioTime(), true );

            // FIX PARA COVER NAO APARECER EM CIMA DA PÁGINAS
            if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                // On flip N/2 − 1 the next turn closes the back cover, so the back cover
                // controller takes m_afterPageContainer's sibling index for the turn.
                // OnPageFlipFinish returns it to m_beforePageContainer's index when the book
                // settles on that spread again.
                m_BackCoverController.transform.SetSiblingIndex(m_afterPageContainer.GetSiblingIndex());
            }
            if (m_currentFlip == m_bookData.Pages.Length / 2 - 2)
            {
                // Two flips before the back, turning forward reveals the back cover's inside, so
                // its contents material gets the left inner shadow.
                BookplayerShaderUtils.SetFloat(m_BackCoverController.m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1.0f);
            }


            // ACTIVATE MY OWN ANIMATIONS
            m_pageRightAnimatedAnimList = null;
            // Lists are cleared first so OnPageFlipFinish never moves animations left over from an
            // earlier turn.
            m_newPageRightAnimList = null;

            if (m_currentFlip < m_bookData.Pages.Length / 2)
            {
                // For middle spreads the turning leaf carries page 2f + 1, the next spread's left
                // page, e.g. page 7 when turning from flip 3 in a 20-page book.
                if (m_currentFlip > 0 && m_currentFlip < m_bookData.Pages.Length / 2 - 1)
                {
                    m_pageRightAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex(m_currentFlip * 2 + 1);
                    foreach (BookAnimation animation in m_pageRightAnimatedAnimList)
                    {
                        animation.transform.SetParent(m_pageRightAnimated.transform, false);
                        animation.gameObject.SetActive(true);
                    }
                }
                else if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
                {
                    // From flip N/2 − 1, page 2f − 1 (the current left page) is parked on
                    // m_pageLeftNew, e.g. page 17 at flip 9 in a 20-page book.
                    m_pageRightAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex(m_currentFlip * 2 - 1);
                    foreach (BookAnimation animation in m_pageRightAnimatedAnimList)
                    {
                        animation.transform.SetParent(m_pageLeftNew.transform, false);
                        animation.gameObject.SetActive(true);
                    }
                }

                // Page 2f + 2 becomes the right page of the next spread, so its animations are
                // placed on the page revealed under the turning leaf.
                m_newPageRightAnimList = m_animationManager.GetAnimationsByPageIndex(m_currentFlip * 2 + 2);
                foreach (BookAnimation animation in m_newPageRightAnimList)
                {
                    animation.transform.SetParent(m_pageRightNew.transform, false);
                    animation.gameObject.SetActive(true);
                }
            }

            // At or past the closed back cover there is no further spread: the counter and
            // direction are left unchanged and false is returned.
            if ( m_currentFlip >= m_bookData.Pages.Length / 2)
            {
                return false;
            }

            // Shaders are reset and the cover check runs before the increment, so CheckIfIsCover
            // sees the flip being left.
            ResetPageShaders();

            CheckIfIsCover();

            m_page_direction = ePageDirection.FOWARD;

            // this is the increment
            m_currentFlip++;

            // The turning leaf is shown at normal scale before the per-frame progress updates
            // rotate and cut it.
            m_pageRightAnimated.SetActive(true);
            m_pageRightAnimated.GetComponent<RectTransform>().localScale = new Vector2(1, 1);

            m_highlightPlayer.FadeHighlights(0.4f);


            // Cover turns go through LoadFowardCover with the flip before the increment, which is
            // the same lower flip OnPageLeftClick passes after its decrement. Other turns load the
            // new spread's pages for the turn direction.
            if (m_isCoverFlip)
            {
                m_pageLoader.LoadFowardCover(m_currentFlip - 1, m_page_direction);
            }
            else
                m_pageLoader.LoadNewPagesByFlipCount( m_currentFlip, m_page_direction );

            return true;
        }

        /// <summary>
        /// Prepares a backward turn and returns true. At flip 0 it only resumes audio and returns
        /// false.
        /// </summary>
        public bool OnPageLeftClick()
        {
            m_pageContainer.GetComponent<Mask>().enabled = true;
            m_pageContainer.GetComponent<Image>().enabled = true;

            m_animationManager.UpdateTime( m_audioPlayer.GetCurrentAudioTime(), true );

            // FIX PARA COVER NAO APARECER EM CIMA DA PÁGINAS
            if (m_currentFlip == 1)
            {
                // Leaving flip 1 closes the front cover, so the front cover controller takes
                // m_afterPageContainer's sibling index for the turn.
                m_FrontCoverController.transform.SetSiblingIndex(m_afterPageContainer.GetSiblingIndex());
            }
            

            if (m_currentFlip == 2)
            {
                // From flip 2 the turn back reveals the front cover's inside, which gets the right
                // inner shadow.
                BookplayerShaderUtils.SetFloat(m_FrontCoverController.m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 1.0f);
            }


            // ACTIVATE MY OWN ANIMATIONS
            m_pageLeftAnimatedAnimList = null;
            m_newPageLeftAnimList = null;

            if (m_currentFlip < m_bookData.Pages.Length / 2)
            {
                // The leaf turning back carries page 2f − 2, the previous spread's right page,
                // e.g. page 6 when going back from flip 4.
                if (m_currentFlip > 1)
                {
                    m_pageLeftAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex(m_currentFlip * 2 - 2);
                    foreach (BookAnimation animation in m_pageLeftAnimatedAnimList)
                    {
                        animation.transform.SetParent(m_pageLeftAnimated.transform, false);
                        animation.gameObject.SetActive(true);
                    }
                }
                // Page 2f − 3 is the previous spread's left page, revealed beneath the leaf; it is
                // skipped from flip 2 and below, where the left side is the cover.
                if (m_currentFlip > 2)
                {
                    m_newPageLeftAnimList = m_animationManager.GetAnimationsByPageIndex(m_currentFlip * 2 - 3);
                    foreach (BookAnimation animation in m_newPageLeftAnimList)
                    {
                        animation.transform.SetParent(m_pageLeftNew.transform, false);
                        animation.gameObject.SetActive(true);
                    }
                }
            }


            // Nothing lies before the closed front cover, so the audio player is asked to play and
            // no turn is prepared.
            if ( m_currentFlip <= 0 )
            {
                m_audioPlayer.Play();

                return false;
            }

            ResetPageShaders();

            // The decrement comes before CheckIfIsCover, so the lower flip is tested, e.g. leaving
            // flip 1 tests 0 and counts as a cover turn.
            m_currentFlip--;

            CheckIfIsCover();

            m_page_direction = ePageDirection.BACKWARD;
            m_highlightPlayer.FadeHighlights( 0.4f );


            // As in the forward case, LoadFowardCover receives the lower flip of the pair.
            if (m_isCoverFlip)
            {
                m_pageLoader.LoadFowardCover(m_currentFlip, m_page_direction);

            }
            else
                m_pageLoader.LoadNewPagesByFlipCount( m_currentFlip, m_page_direction );

            return true;
        }

        /// <summary>
        /// Puts the line-cutter shader of all six page objects back to rest. The flag is true for
        /// the three left-side pages and false for the three right-side pages.
        /// </summary>
        public void ResetPageShaders()
        {
            LineCutterShaderUtils.ResetLineCutterShader( m_pageLeft, true );
            LineCutterShaderUtils.ResetLineCutterShader( m_pageRight, false );

            LineCutterShaderUtils.ResetLineCutterShader( m_pageLeftNew, true );
            LineCutterShaderUtils.ResetLineCutterShader( m_pageRightNew, false );

            LineCutterShaderUtils.ResetLineCutterShader( m_pageLeftAnimated, true );
            LineCutterShaderUtils.ResetLineCutterShader( m_pageRightAnimated, false );
        }

        /// <summary>
        /// Completes a prepared turn from startProgress, runs finish afterwards and, when the turn
        /// came from input, moves the audio to the new spread and resumes it if only the flip had
        /// paused it.
        /// </summary>
        public void FinishPageChange( float startProgress, System.Action finish, bool fromInput = false )
        {
            // With page flipping disabled the turn starts at 1, so the coroutine runs no frames
            // and settles at once.
            if (!BookPlayer.PageFlipEnabled)
            {
                startProgress = 1f;
            }
            
            // Highlights are cleared so none are drawn over a page that is being replaced.
            m_highlightPlayer.ClearHighlights();

            // utilizando a variável para evitar multi calling
            if ( m_currentOnPageChangeCoroutine != null )
            {
                // Only one turn coroutine runs at a time. A stopped coroutine never reaches
                // OnPageFlipFinish or its finish callback; only the newest one does.
                StopCoroutine( m_currentOnPageChangeCoroutine );
            }
            m_currentOnPageChangeCoroutine = StartCoroutine( OnPageChangeCoroutine( finish, startProgress ) );


            if ( fromInput )
            {
                // The audio target is the new spread's start time plus USERNAME_ROTATION seconds,
                // falling back to the exact start when that would reach the original total. For
                // example, start 30 with total 120 gives 30.2.
                float l_newTime = BookUtils.GetAudioTimeByCurrentFlip( m_bookData, m_currentFlip, m_audioPlayer.GetLenght() ) + USERNAME_ROTATION;
                if ( l_newTime >= m_audioPlayer.m_originalAudioTotalTime )
                {
                    l_newTime = BookUtils.GetAudioTimeByCurrentFlip( m_bookData, m_currentFlip, m_audioPlayer.GetLenght() );
                }
                m_audioPlayer.setAudioTime(l_newTime);
                // The slider position is the time as a fraction of the original total, e.g. 30.2 /
                // 120 ≈ 0.252.
                float l_equivalentSoundRelativePosition = l_newTime / m_audioPlayer.m_originalAudioTotalTime;

                m_audioPlayer.SetRelativePosition(l_equivalentSoundRelativePosition);

                // Playback resumes only when the page flip paused it, not the pause button, and
                // the book has not finished.
                if ( m_audioPlayer.m_pausedByPageFlip &&
                     !m_audioPlayer.m_pausedByButton &&
                     !m_audioPlayer.m_bookIsFinished )
                {
                    m_audioPlayer.Play();
                }
            }

            // Without page flipping no progress frames set the cover sprite, book position or page
            // layout, so they are applied here at their final values.
            if (!BookPlayer.PageFlipEnabled)
            {
                VerifyBookPosition(1f, true);
                UpdateCoverSprite(1f, true);
                UpdatePageState();
            }
        }

        /// <summary>
        /// Runs a turn from startProgress up to 1 and then settles the spread. The highlight
        /// containers stay hidden for as long as the leaf is moving.
        /// </summary>
        private IEnumerator OnPageChangeCoroutine( System.Action finish, float startProgress=0f )
        {
            m_isFlipping = true;

            m_pageHighlightContainerLeft.SetActive( false );
            m_pageHighlightContainerRight.SetActive( false );

            float auxProgress = startProgress;

            while ( auxProgress < 1.0f )
            {
                // Progress grows by deltaTime / 0.6 per frame, about 0.028 at 60 fps, so a full
                // turn takes about 36 frames. Clamp01 makes the last update exactly 1, which the
                // shader code tests for to write its settled values.
                auxProgress += ( 1f / TIME_TO_FLIP_PAGE ) * Time.deltaTime;

                UpdateProgress( Mathf.Clamp01( auxProgress ) );

                yield return null;
            }

            // OnPageFlipFinish is given cancel = false and p_fromAudioPlayer = true regardless of
            // what started the turn.
            OnPageFlipFinish(false, true);

            if ( finish != null )
            {
                finish();
            }
        }

        /// <summary>
        /// Starts rolling a half-done turn back to progress 0; see OnPageChangeCancelled.
        /// </summary>
        public void CancelPageChange( float startProgress, System.Action finish )
        {
            StartCoroutine( OnPageChangeCancelled( startProgress, finish ) );
        }

        /// <summary>
        /// Runs a prepared turn back to 0, puts the counter back where it was before the click
        /// method changed it, settles the old spread and resumes audio unless the button paused it
        /// or the book ended.
        /// </summary>
        public IEnumerator OnPageChangeCancelled( float startProgress, System.Action finish )
        {
            m_isFlipping = true;

            if ( m_page_direction == ePageDirection.BACKWARD )
            {
                // Steps down by 0.02 every 0.01 s or more, so rolling back from 0.5 takes at least
                // 25 steps.
                while ( startProgress > 0.0f )
                {
                    UpdateProgressBackward( startProgress );

                    startProgress -= 0.02f;

                    yield return new WaitForSeconds (0.01f);
                }
                // A final call at exactly 0 is needed because the loop stops after its last
                // positive value; from 0.05 the calls go 0.05, 0.03, 0.01, then 0. The increment
                // that follows undoes OnPageLeftClick's decrement.
                UpdateProgressBackward( 0.0f );

                // turn m_currentFlip back
                m_currentFlip++;
            }
            else
            {
                while ( startProgress > 0.0f )
                {
                    UpdateProgressFoward(startProgress);

                    startProgress -= 0.02f;

                    yield return new WaitForSeconds (0.01f);
                }
                UpdateProgressFoward( 0.0f );

                // Undoes OnPageRightClick's increment after the leaf has been rolled back.
                m_currentFlip--;
            }

            // When pause-after-page is off on this side but disabled on the player, and the book
            // has not ended, playback resumes unless the pause button stopped it.
            if ( !m_shouldPauseAfterPageFinish && m_audioPlayer.m_disablePauseAfterPage && !m_audioPlayer.m_bookIsFinished)
            {
                if( !m_audioPlayer.m_pausedByButton )
                {
                    m_audioPlayer.Play();
                }
            }
            else
            {
                // Otherwise highlights are redrawn for the current audio time. With slower audio
                // that time is scaled to the original timeline, e.g. 75 s × 120 / 150 = 60 s.
                float l_newAudioTime = m_audioPlayer.GetCurrentAudioTime();

                if ( m_audioPlayer.m_useSlowerAudio )
                {
                    l_newAudioTime = m_audioPlayer.GetCurrentAudioTime() * ( m_audioPlayer.m_originalAudioTotalTime / m_audioPlayer.m_slowerAudioTotalTime );
                }

                m_highlightPlayer.UpdateHighlights( l_newAudioTime );
            }
            // OnPageFlipFinish with cancel = true returns the parked animations to their holding
            // containers instead of moving them onto the settled pages.
            OnPageFlipFinish(true, true);

            if ( !m_audioPlayer.m_pausedByButton &&
                 !m_audioPlayer.m_bookIsFinished )
            {
                m_audioPlayer.Play();
            }

            if ( finish != null )
            {
                finish();
            }
        }

        /// <summary>
        /// Returns the page objects to their resting state for m_currentFlip. It shows the static
        /// pages at scale 1, hides the turning and revealed ones, moves the highlight containers
        /// back to sibling 0 of the static pages, loads the current pages and moves animations
        /// according to how the turn ended.
        /// </summary>
        void OnPageFlipFinish( bool p_cancel=false, bool p_fromAudioPlayer=true )
        {
            m_isFlipping = false;

            m_pageHighlightContainerLeft.SetActive( true );
            m_pageHighlightContainerRight.SetActive( true );

            m_pageLeft.SetActive( true );
            m_pageLeft.GetComponent<RectTransform>().localScale = new Vector3( 1, 1, 1 );
            m_pageLeftNew.SetActive( false );

            m_pageLeftAnimated.SetActive( false );
            m_pageHighlightContainerLeft.transform.SetParent( m_pageLeft.transform, false );
            m_pageHighlightContainerLeft.transform.SetSiblingIndex( 0 );

            m_pageRight.SetActive( true );
            m_pageRight.GetComponent<RectTransform>().localScale = new Vector3( 1, 1, 1 );
            m_pageRightNew.SetActive( false );

            m_pageRightAnimated.SetActive( false );
            m_pageHighlightContainerRight.transform.SetParent( m_pageRight.transform, false );
            m_pageHighlightContainerRight.transform.SetSiblingIndex( 0 );

            // Pages are reloaded before animations move, so the static pages already show the new
            // spread.
            m_pageLoader.LoadCurrentPagesByFlipCount( m_currentFlip );


            //pega animacoes que estao na pagina right e coloca no pageAnimationContaine
            if ( !p_cancel )
            {
                // GetComponentsInChildren with true also finds inactive animations, so everything
                // on the old static pages goes back to the holding containers, deactivated.
                foreach(BookAnimation animation in m_pageRight.transform.GetComponentsInChildren<BookAnimation>(true))
                {
                    animation.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                    animation.gameObject.SetActive(false);
                }

                //pega animacoes que estao na pagina left e coloca no pageAnimationContaine
                foreach(BookAnimation animation in m_pageLeft.transform.GetComponentsInChildren<BookAnimation>(true))
                {
                    animation.transform.SetParent(m_pageAnimationContainerLeft.transform, false);
                    animation.gameObject.SetActive(false);
                }

                //pega as animacoes que estao na new page right e coloca na pagina certa
                if (m_newPageRightAnimList != null)
                {
                    // Each parked list is moved onto the page it now belongs to. A leaf turned
                    // forward becomes the left page and a leaf turned backward becomes the right
                    // page, and each keeps the active state set by the click method.
                    foreach(BookAnimation animation in m_newPageRightAnimList)
                    {
                        animation.transform.SetParent(m_pageRight.transform, false);
                    }
                }

                //pega as animacoes que estao na page animated right e coloca na pagina certa
                if (m_pageRightAnimatedAnimList != null)
                {
                    foreach(BookAnimation animation in m_pageRightAnimatedAnimList)
                    {
                        animation.transform.SetParent(m_pageLeft.transform, false);
                    }
                }

                //pega as animacoes que estao na new page left e coloca na pagina certa
                if (m_newPageLeftAnimList != null)
                {
                    foreach(BookAnimation animation in m_newPageLeftAnimList)
                    {
                        animation.transform.SetParent(m_pageLeft.transform, false);
                    }
                }

                //pega as animacoes que estao na page animated left e coloca na pagina certa
                if (m_pageLeftAnimatedAnimList != null)
                {
                    foreach(BookAnimation animation in m_pageLeftAnimatedAnimList)
                    {
                        animation.transform.SetParent(m_pageRight.transform, false);
                    }
                }

            }
            else
            {
                // On cancel only the lists of the cancelled direction go back to the holding
                // containers, and those lists are then cleared.
                if( m_page_direction == ePageDirection.FOWARD )
                {
                    if (m_newPageRightAnimList != null)
                    {
                        foreach(BookAnimation animation in m_newPageRightAnimList)
                        {
                            animation.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                        }
                    }

                    if (m_pageRightAnimatedAnimList != null)
                    {
                        foreach(BookAnimation animation in m_pageRightAnimatedAnimList)
                        {
                            animation.transform.SetParent(m_pageAnimationContainerLeft.transform, false);

                        }
                    }

                    m_newPageRightAnimList = null;
                    m_pageRightAnimatedAnimList = null;
                }
                else if ( m_page_direction == ePageDirection.BACKWARD )
                {
                    if (m_newPageLeftAnimList != null)
                    {
                        foreach(BookAnimation animation in m_newPageLeftAnimList)
                        {
                            animation.transform.SetParent(m_pageAnimationContainerLeft.transform, false);
                        }
                    }

                    if (m_pageLeftAnimatedAnimList != null)
                    {
                        foreach(BookAnimation animation in m_pageLeftAnimatedAnimList)
                        {
                            animation.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                        }
                    }

                    m_newPageLeftAnimList = null;
                    m_pageLeftAnimatedAnimList = null;
                }
            }

            // Spread-specific overrides: the username hides from flip 2 on. At flip 1 the front
            // cover returns to its resting sibling slot and the left page hides.
            if (m_currentFlip == 2)
                m_userName.SetActive(false);
            else if (m_currentFlip == 1)
            {
                m_FrontCoverController.transform.SetSiblingIndex(m_beforePageContainer.GetSiblingIndex());
                m_pageLeft.SetActive(false);
            }
            else if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                // On the spread before the closed back, the back cover's contents take over the
                // right page's texture and highlight container, and the right page itself is
                // hidden.
                m_BackCoverController.transform.SetSiblingIndex(m_beforePageContainer.GetSiblingIndex());
                m_BackCoverController.m_Contents.GetComponent<RawImage>().texture = m_pageRightRawImage.texture;
                m_BackCoverController.m_Contents.SetActive(true);
                m_pageRight.SetActive(false);
                m_pageHighlightContainerRight.transform.SetParent(m_BackCoverController.m_Contents.transform, false);
                m_pageHighlightContainerRight.transform.SetSiblingIndex(0);
            }
            
            // SETA ANIMACAO DO PAGERIGHT
            if (m_currentFlip == (m_bookData.Pages.Length) / 2 - 1 && m_page_direction == ePageDirection.BACKWARD)
            {
                // Arriving back at flip N/2 − 1 puts page 2f − 1, the spread's left page, onto the
                // left page, matching what OnPageRightClick parks from that flip.
                m_pageRightAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex(m_currentFlip * 2 - 1);
                foreach(BookAnimation animation in m_pageRightAnimatedAnimList)
                {
                    animation.transform.SetParent(m_pageLeft.transform, false);
                    animation.gameObject.SetActive(true);
                }
            }

            // The cover edge is hidden whenever a spread settles.
            m_coverEdge.SetActive(false);

            // Completed turns and Initialize pass p_fromAudioPlayer = true, so reaching any spread
            // above 0 this way rewinds every animation to frame 0. The slider path passes false
            // and skips the rewind.
            if (m_currentFlip > 0 && !p_cancel && p_fromAudioPlayer)
            {
                StopAllAnimations();
            }

            if (m_currentFlip == 1)
            {
                m_borderAnimator.SetBottomLeftVisible(false);
            }
            // Flip 2 shows the left and bottom-left borders. For books of 22 pages or fewer it
            // also sets the page container's x to −2.5.
            if (m_currentFlip == 2)
            {
                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetLeftVisible(true);

                if (m_bookData.Pages.Length <= 22)
                {
                    m_pageContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2.5f, m_pageContainer.GetComponent<RectTransform>().anchoredPosition.y);
                }
            }
            if (m_currentFlip == m_bookData.Pages.Length / 2 - 2)
            {
                m_borderAnimator.SetBottomRightVisible(true);
                m_borderAnimator.SetRightVisible(true);
            }
            if (m_currentFlip == m_bookData.Pages.Length / 2 - 2 && m_page_direction == ePageDirection.BACKWARD)
            {
                m_BackCoverController.m_Contents.SetActive(false);
            }
            
            // Mask and its image are switched off here and switched back on by the click methods
            // at the start of the next turn.
            m_pageContainer.GetComponent<Mask>().enabled = false;
            m_pageContainer.GetComponent<Image>().enabled = false;
        }

        /// <summary>
        /// Sends every animation the manager knows to frame 0 and stops it.
        /// </summary>
        public void StopAllAnimations()
        {
            foreach(BookAnimation animation in m_animationManager.AnimationList)
            {
                animation.GraphicAnim.GoToAndStop(0);
            }
        }

        /// <summary>
        /// Rewinds only the animations whose data marks them as playing on click or hover.
        /// </summary>
        public void StopAllNonDefaultAnimations()
        {
            foreach(BookAnimation animation in m_animationManager.AnimationList)
            {

                if ( animation.JsonAnimation.playOnClick ||
                     animation.JsonAnimation.playOnHover )
                {
                    animation.GraphicAnim.GoToAndStop(0);
                }
            }
        }

        /// <summary>
        /// Entry point for each frame of a turn. It pauses the manager's default animations and,
        /// from 0.025 progress on, also stops the non-default ones before delegating by direction.
        /// </summary>
        public void UpdateProgress( float p_progress )
        {
            m_animationManager.PauseAllDefaultAnimations();
            if ( p_progress >= 0.025f )
            {
                m_animationManager.StopAllNonDefaultAnimations();
                m_stopAnims = true;
            }
            else
            {
                m_stopAnims = false;
            }

            if ( m_page_direction == ePageDirection.FOWARD )
            {
                UpdateProgressFoward( p_progress );
            }
            else
            {
                UpdateProgressBackward( p_progress );
            }

        }

        /// <summary>
        /// Grows each side border from 520 by up to 4 with that side's share of the book. For 20
        /// pages at flip 3, left = 0.3 gives 521.2 and right = 0.7 gives 522.8. Shares under 0.25
        /// are treated as 0, so flip 2 gives a left height of exactly 520.
        /// </summary>
        private void AdjustBordersHeight()
        {

            float l_leftProgress = m_currentFlip / (m_bookData.Pages.Length / 2f);
            float l_rightProgress = 1 - l_leftProgress;

            if (l_leftProgress < 0.25f)
            {
                l_leftProgress = 0; 
            }
            m_borderAnimator.SetLeftHeight(l_leftProgress * BORDER_HEIGHT_INCREASE + 520f);

            if (l_rightProgress < 0.25f)
            {
                l_rightProgress = 0;
            }
            m_borderAnimator.SetRightHeight(l_rightProgress * BORDER_HEIGHT_INCREASE + 520f);
        }

        /// <summary>
        /// The counter has already been incremented here, so f = 1 means the front cover is opening
        /// and f = N/2 means the back cover is closing.
        /// </summary>
        private void UpdateProgressFoward( float p_progress )
        {
            UpdateCoverSprite(p_progress, true);

            if ( m_isCoverFlip )
            {
                // Cover turns split progress into three curves. childrenProgress falls from 1 to 0
                // in the first half, bookSkewing rises from 0 to 1 in the second half, and
                // coverElevationPercentage peaks at 1 halfway. At 0.25 these are 0.5, 0 and 0.5;
                // at 0.75 they are 0, 0.5 and 0.5.
                float childrenProgress = 1 - Mathf.Min(p_progress * 2, 1);
                float bookSkewing = Mathf.Max(p_progress - 0.5f, 0) * 2;
                float coverElevationPercentage = (0.5f - Mathf.Abs(0.5f - p_progress)) * 2;

                VerifyBookPosition(p_progress, true);

                if (m_currentFlip == 1)
                {
                    m_FrontCoverController.UpdateOnDragFoward(p_progress, childrenProgress, bookSkewing, coverElevationPercentage);
                }
                else if (m_currentFlip == m_bookData.Pages.Length / 2)
                {
                    m_BackCoverController.UpdateOnDragFoward(p_progress, childrenProgress, bookSkewing, coverElevationPercentage);
                }
            }
            else
            {
                UpdatePageFlipFoward(p_progress);
            }
        }

        /// <summary>
        /// Drives a forward paper turn. A cut line in 0–1 page coordinates hides the part of the
        /// right page already lifted and reveals the matching part of the turning leaf, which is
        /// rotated about the fold point. Borders, shadows and elevation then follow the same
        /// progress.
        /// </summary>
        private void UpdatePageFlipFoward(float p_progress)
        {
            float progress = p_progress;
            // The ×380/380 cancels out, so the fold angle runs from 45° to 90°. At progress 0.5, x
            // = 67.5° and c = 0.5 × tan 67.5° ≈ 1.207.
            float x = 45 + 45 * progress * 380 / 380;
            float c = p_progress * Mathf.Tan(x * Mathf.Deg2Rad);
            
            // update graphicless shader
            Vector2 v1 = new Vector2(1.0f, c);
            // Cut line on the static right page runs from (1 − p, 0) on the bottom edge to (1, c)
            // on the right edge.
            Vector2 v2 = new Vector2(1-p_progress, 0);

            Material material = m_pageRightRawImage.materialForRendering;
            // At exactly 1 both vertices sit at x = −0.1, left of the page's 0–1 range, and the
            // page's animations get the same line.
            if (p_progress == 1)
            {
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, -0.1f);
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, 1.0f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, -0.1f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, 0);

                BookAnimation[] pageAnimArray = m_pageRight.transform.GetComponentsInChildren<BookAnimation>();
                List<BookAnimation> pageAnimList = new List<BookAnimation>(pageAnimArray);
                UpdateAnimShaderValues(pageAnimList, new Vector2(-0.1f, 1.0f), new Vector2(-0.1f, 0.0f));
            }
            else
            {
                // The static page is reactivated each frame before its cut line and its
                // animations' cut lines are updated.
                m_pageRight.SetActive(true);
                
                LineCutterShaderUtils.StartLineCutterShader( material );
                
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, v1.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, v1.y );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, v2.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, v2.y );
                
                BookAnimation[] pageAnimArray = m_pageRight.transform.GetComponentsInChildren<BookAnimation>();
                List<BookAnimation> pageAnimList = new List<BookAnimation>(pageAnimArray);
                UpdateAnimShaderValues(pageAnimList, v1, v2);
            }
            
            // The turning leaf uses the mirrored line from (0, c) to (p, 0), and its text material
            // gets the same values.
            material = m_pageRightAnimatedRawImage.materialForRendering;
            Material textMaterial = m_pageRightAnimatedTextRawImage.materialForRendering;
            v1 = new Vector2(0, c);
            v2 = new Vector2(p_progress, 0);

            // Above 0.95 the leaf's shader line is shown and the forward flag is set; below, the
            // line is hidden.
            if (p_progress > 0.95f)
            {
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spShowLine, 1.0f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spForward, 1.0f );
            }
            else
            {
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spShowLine, 0.0f );
            }

            BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spFlipProgress, p_progress);
            BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spFlipProgress, p_progress);

            // At 1 the leaf's materials are reset with the flag ResetPageShaders uses for
            // left-side pages, because after a forward turn the leaf lies on the left. They get
            // the settled shadow values 0.020, 0.029 and 34.483.
            if ( p_progress == 1.0f )
            {
                LineCutterShaderUtils.ResetLineCutterShader( material, true );
                LineCutterShaderUtils.ResetLineCutterShader( textMaterial, true );

                BookplayerShaderUtils.SetFloat( material, BookplayerShaderUtils.m_spMinReduction, 0.020f);
                BookplayerShaderUtils.SetFloat( material, BookplayerShaderUtils.m_spMaxDist, 0.029f);
                BookplayerShaderUtils.SetFloat( material, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);

                BookplayerShaderUtils.SetFloat( textMaterial, BookplayerShaderUtils.m_spMinReduction, 0.020f);
                BookplayerShaderUtils.SetFloat( textMaterial, BookplayerShaderUtils.m_spMaxDist, 0.029f);
                BookplayerShaderUtils.SetFloat( textMaterial, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);

                UpdateAnimShaderValues(m_pageRightAnimatedAnimList, new Vector2(-0.1f, 0.0f), new Vector2(-0.1f, 1.0f));
            }
            else
            {
                LineCutterShaderUtils.StartLineCutterShader( material );
                LineCutterShaderUtils.StartLineCutterShader( textMaterial );

                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, v1.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, v1.y );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, v2.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, v2.y );

                // Shadow spread shrinks as the leaf settles: MinReduction goes from 0.44 to 0.02,
                // MaxDist from 0.1 to 0.029, and InvertedMaxDist is its reciprocal. At 0.5 these
                // are 0.23, 0.0645 and ≈ 15.5.
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spMinReduction, (1 - p_progress) * (0.44f - 0.02f) + 0.02f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spMaxDist, (1 - p_progress) * (0.1f - 0.029f) + 0.029f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spInvertedMaxDist, 1f / ((1 - p_progress) * (0.1f - 0.029f) + 0.029f) );

                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex1x, v1.x );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex1y, v1.y );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex2x, v2.x );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex2y, v2.y );

                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spMinReduction, (1 - p_progress) * (0.44f - 0.02f) + 0.02f );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spMaxDist, (1 - p_progress) * (0.1f - 0.029f) + 0.029f );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spInvertedMaxDist, 1f / ((1 - p_progress) * (0.1f - 0.029f) + 0.029f) );
                // Only the text material gets the integer cut flags.
                textMaterial.SetInt(BookplayerShaderUtils.m_spApplyCut, 1 );
                textMaterial.SetInt(BookplayerShaderUtils.m_spHideCompletely, 1 );

                UpdateAnimShaderValues(m_pageRightAnimatedAnimList, v1, v2);
            }

            // At 0 the leaf is hidden, so a turn that has not started or was rolled back fully
            // leaves nothing on screen.
            if (p_progress == 0.0f)
            {
                m_pageRightAnimated.SetActive(false);
            }
            else
            {
                m_pageRightAnimated.SetActive(true);

                float slope = 1.3684211f; // == (520f - 0f) / (260f - (-120f));
                // The cut line's slope in pixels gives half the fold angle. At p = 0.5, atan(1.368
                // × 1.207 / 0.5) ≈ 73.2°, so rot = −(180 − 146.4) ≈ −33.6°.
                float rot = 180 - Mathf.Atan(slope * (v1.y - v2.y) / (v2.x - v1.x)) * Mathf.Rad2Deg * 2;
                rot *= -1;
                // The pivot sits on the leaf's bottom edge at the fold, and the leaf is placed at
                // x = 380 × (1 − p), the same fold point as the static page's cut, e.g. 190 at p =
                // 0.5.
                m_pageRightAnimated.GetComponent<RectTransform>().pivot = new Vector2(p_progress, 0f);

                float pos_x = 380 * (1 - p_progress);
                float pos_y = -260;

                m_pageRightAnimated.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, rot));
                m_pageRightAnimated.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos_x , pos_y);
            }

            // setting the highlight border to inactive to hide when flipping
            if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                // On the spread before the back cover, the right highlight corner hides as soon as
                // progress passes 0.0001 and shows again at rest.
                if (p_progress > 0.0001f)
                {
                    m_borderAnimator.m_borderCornerRight.SetActive(false);
                }
                else
                {
                    m_borderAnimator.m_borderCornerRight.SetActive(true);
                }
            }

            // Shadow, elevation, container position and border updates come after the leaf so all
            // of them use the same progress value.
            GetComponent<ShadowAnimator>().UpdateRightPageOuterShadow(p_progress);

            HandleSkewDuringPagesFoward(p_progress);

            SetPagePosition(p_progress, true);
            SetSideBorderWidth(p_progress, true);
            SetBottomBorderWidth(p_progress, true);
            SetBottomBorderHeight(p_progress, true);
        }

        /// <summary>
        /// Tilts the book's halves as pages move from right to left. In the first half of the book
        /// the left side's elevation falls toward 0; after the midpoint the right side's elevation
        /// rises.
        /// </summary>
        private void HandleSkewDuringPagesFoward(float p_progress)
        {
            if (m_currentFlip > 0 && m_currentFlip <= (m_bookData.Pages.Length / 4))
            {
                float progress = 1f - p_progress;
                float maxPageFlips = (m_bookData.Pages.Length / 2f);
                float perPageElevation = 1f / maxPageFlips;
                // For 20 pages (per-flip 0.1) at f = 2, progress 0 gives 1.0 → 1.0 → 1.0, and
                // progress 1 gives 0.9 → 0.8 → (0.8 − 0.2) / 0.8 = 0.75. At f = 5, progress 1
                // reaches 0.
                float previousFlipElevation = perPageElevation * (maxPageFlips - (m_currentFlip - 1));
                float totalElevation = previousFlipElevation + perPageElevation * progress;

                // Times two and -1 to get a minus value on tha negative side
                totalElevation = (totalElevation * 2) - 1;

                // Remove the elevationPerPage? Because there's no skew when we're on an spread == 0
                totalElevation = (totalElevation - perPageElevation * 2) / (1 - perPageElevation * 2);

                m_FrontCoverController.HandleSkewDuringPagesFoward(p_progress, m_currentFlip, totalElevation);

                m_borderAnimator.SetLeftPosY(262f);


                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * totalElevation, 0);

                // Elevation e lifts the container to 106 + 10e and the spine to 4 + 10e. It
                // rotates the username by 0.2e degrees, moves it to 32 − 2e and puts the right
                // border at 262 + 4e; at e = 0.75 those are 113.5, 11.5, 0.15°, 30.5 and 265.
                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_userName.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, USERNAME_ROTATION * totalElevation);

                float userNameExtraHeight = USERNAME_ORIGINAL_POSITION - 2f * totalElevation;
                GeneralUtils.SetAncPosY(m_userName.GetComponent<RectTransform>(), userNameExtraHeight);

                m_borderAnimator.SetRightPosY ( 262f 
                                               + 2 * (BORDER_HEIGHT_INCREASE / 2) * totalElevation);
                m_borderAnimator.SetLeftVisible(true);
                m_borderAnimator.SetBottomLeftVisible(true);
                // Turning onto flip 2, the left borders stay hidden until the leaf is almost down
                // (progress over 0.999).
                if (m_currentFlip == 2)
                {
                    if (p_progress > 0.999f)
                    {
                        m_borderAnimator.SetLeftVisible(true);
                        m_borderAnimator.SetBottomLeftVisible(true);
                    }
                    else
                    {
                        m_borderAnimator.SetLeftVisible(false);
                        m_borderAnimator.SetBottomLeftVisible(false);
                    }
                }
            }
            else if (m_currentFlip > m_bookData.Pages.Length / 4)
            {
                float progress = p_progress;
                float maxPageFlips = (m_bookData.Pages.Length / 2f);
                float perPageElevation = 1f / maxPageFlips;
                // After the midpoint elevation climbs from 0, e.g. for 20 pages at f = 6: progress
                // 0 gives 0.1 × (5 − 10) = −0.5 → 0, and progress 1 gives −0.4 → 0.2. It is
                // applied to the right half of the middle border and to the left border's Y.
                float previousFlipElevation = perPageElevation * ( m_currentFlip - 1 - maxPageFlips);
                float totalElevation = previousFlipElevation + perPageElevation * progress;

                // Times two and -1 to get a minus value on tha negative side
                totalElevation = totalElevation * 2 + 1;

                m_FrontCoverController.HandleSkewDuringPagesFoward(p_progress, m_currentFlip, totalElevation);
				m_BackCoverController.HandleSkewDuringPagesFoward( p_progress, m_currentFlip, totalElevation );

                m_coverBorderMiddleSkew.SetSkew(0, COVER_ELEVATION * totalElevation);

                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_borderAnimator.SetLeftPosY(262f 
                                             + 2 * (BORDER_HEIGHT_INCREASE / 2) * totalElevation);


                // When turning to the spread before the back, the revealed page is hidden and the
                // right border disappears once progress passes 0.001.
                if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
                {
                    m_pageRightNew.SetActive(false);
                    if (p_progress > 0.001f)
                    {
                        m_borderAnimator.SetRightVisible(false);
                    }
                    else
                    {
                        m_borderAnimator.SetRightVisible(true);
                    }
                }
            }

            AdjustBordersHeight();
        }

        /// <summary>
        /// The counter has already been decremented, so f = 0 means the front cover is closing and
        /// f = N/2 − 1 means the back cover is opening.
        /// </summary>
        private void UpdateProgressBackward( float p_progress )
        {
            UpdateCoverSprite(p_progress, false);

            if (m_isCoverFlip )
            {
                float childrenProgress = 1 - Mathf.Min(p_progress * 2, 1);
                float bookSkewing = Mathf.Max(p_progress - 0.5f, 0) * 2;
                float coverElevationPercentage = (0.5f - Mathf.Abs(0.5f - p_progress)) * 2;

                VerifyBookPosition(p_progress, false);

                if (m_currentFlip == 0)
                {
                    m_FrontCoverController.UpdateOnDragBackward(p_progress, childrenProgress, bookSkewing, coverElevationPercentage);
                }
                else if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
                {
                    m_BackCoverController.UpdateOnDragBackward(p_progress, childrenProgress, bookSkewing, coverElevationPercentage);
                }
    
            }
            else
            {
                UpdatePageFlipBackward(p_progress);
            }
        }

        /// <summary>
        /// Mirror of the forward turn for a leaf moving from left to right. It cuts the static left
        /// page, rotates the left turning leaf and moves elevation back toward the covers.
        /// </summary>
        private void UpdatePageFlipBackward(float p_progress)
        {
            float progress = p_progress;
            // The angle is negated and grows by COVER_ELEVATION degrees rather than 45, so at p =
            // 0.5, x = −50° and c ≈ 0.5 × tan(−50°) ≈ −0.596.
            float falseRotation = (45 + COVER_ELEVATION * progress * 380 / 380);
            float x = falseRotation * -1;
            float c = p_progress * Mathf.Tan(x * Mathf.Deg2Rad);

            // update graphicless shader
            Vector2 v1 = new Vector2(1.0f, c);
            // The static left page is cut from (p, 0) to (1, c), with the fixed off-page line at
            // exactly 1 as in the forward case.
            Vector2 v2 = new Vector2(p_progress, 0);

            Material material = m_pageLeftRawImage.materialForRendering;
            if (p_progress == 1)
            {
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, -0.1f);
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, 1.0f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, -0.1f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, 0);
            }
            else
            {
                m_pageLeft.SetActive(true);

                LineCutterShaderUtils.StartLineCutterShader( material );

                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, v1.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, v1.y );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, v2.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, v2.y );
            }

            BookAnimation[] pageAnimArray = m_pageLeft.transform.GetComponentsInChildren<BookAnimation>();
            List<BookAnimation> pageAnimList = new List<BookAnimation>(pageAnimArray);
            UpdateAnimShaderValues(pageAnimList, v1, v2);

            material = m_pageLeftAnimatedRawImage.materialForRendering;
            Material textMaterial = m_pageLeftAnimatedTextRawImage.materialForRendering;

            // The left turning leaf uses (0, c) to (1 − p, 0).
            v1 = new Vector2(0, c);
            v2 = new Vector2(1-p_progress, 0);

            if (p_progress > 0.95f)
            {
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spShowLine, 1.0f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spForward, 0.0f );
            }
            else
            {
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spShowLine, 0.0f );
            }

            BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spFlipProgress, p_progress);
			BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spFlipProgress, p_progress);

            if ( p_progress == 1.0f )
            {
                LineCutterShaderUtils.ResetLineCutterShader( material, false );

                BookplayerShaderUtils.SetFloat( material, BookplayerShaderUtils.m_spMinReduction, 0.020f);
                BookplayerShaderUtils.SetFloat( material, BookplayerShaderUtils.m_spMaxDist, 0.029f);
                BookplayerShaderUtils.SetFloat( material, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);

                LineCutterShaderUtils.ResetLineCutterShader( textMaterial, false ); 

                BookplayerShaderUtils.SetFloat( textMaterial, BookplayerShaderUtils.m_spMinReduction, 0.020f);
                BookplayerShaderUtils.SetFloat( textMaterial, BookplayerShaderUtils.m_spMaxDist, 0.029f);
                BookplayerShaderUtils.SetFloat( textMaterial, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
            }
            else
            {
                LineCutterShaderUtils.StartLineCutterShader( material );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, v1.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, v1.y );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, v2.x );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, v2.y );

                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spMinReduction, (1 - p_progress) * (0.44f - 0.02f) + 0.02f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spMaxDist, (1 - p_progress) * (0.1f - 0.029f) + 0.029f );
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spInvertedMaxDist, 1f / ((1 - p_progress) * (0.1f - 0.029f) + 0.029f) );
                LineCutterShaderUtils.StartLineCutterShader( textMaterial );

                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex1x, v1.x );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex1y, v1.y );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex2x, v2.x );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spVertex2y, v2.y );

                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spMinReduction, (1 - p_progress) * (0.44f - 0.02f) + 0.02f );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spMaxDist, (1 - p_progress) * (0.1f - 0.029f) + 0.029f );
                BookplayerShaderUtils.SetFloat(textMaterial, BookplayerShaderUtils.m_spInvertedMaxDist, 1f / ((1 - p_progress) * (0.1f - 0.029f) + 0.029f) );

                textMaterial.SetInt(BookplayerShaderUtils.m_spApplyCut, 1 );
                textMaterial.SetInt(BookplayerShaderUtils.m_spHideCompletely, 1 );
            }

            UpdateAnimShaderValues(m_pageLeftAnimatedAnimList, v1, v2);

            if (p_progress == 0.0f)
            {
                m_pageLeftAnimated.SetActive(false);
            }
            else
            {
                m_pageLeftAnimated.SetActive(true);

                float slope = 1.3684211f; // == (520f - 0) / (260f - (-120f));

                float rot = 180 - Mathf.Atan(slope * (v1.y - v2.y) / (v2.x - v1.x)) * Mathf.Rad2Deg * 2;
                rot *= -1;
                // Pivot at the fold on the bottom edge, and x = 380 × p − 380, e.g. −190 at p =
                // 0.5, which mirrors the forward leaf.
                m_pageLeftAnimated.GetComponent<RectTransform>().pivot = new Vector2(1 - p_progress, 0f);

                float pos_x = 380 * p_progress - 380;
                float pos_y = -260;

                m_pageLeftAnimated.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                m_pageLeftAnimated.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, rot));
                m_pageLeftAnimated.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos_x , pos_y);
            }

            // Coming back to flip 1 the username shows again and the revealed left page stays
            // hidden.
            if (m_currentFlip == 1)
            {
                m_userName.SetActive(true);
                m_pageLeftNew.SetActive(false);
            }

            GetComponent<ShadowAnimator>().UpdateLeftPageOuterShadow(p_progress);

            // Returning to the first spread, elevation follows progress itself: 0 at the start and
            // full COVER_ELEVATION at 1, matching flip 1's resting layout. The left border hides
            // while the leaf moves.
            if (m_currentFlip == 1)
            {
                progress = p_progress;
                m_FrontCoverController.OnPageFlipBackwardUpdate( p_progress, m_currentFlip );

                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * progress, 0);

                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * progress;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * progress;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_userName.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, USERNAME_ROTATION * progress);

                float userNameExtraHeight = USERNAME_ORIGINAL_POSITION - 2f * progress;
                GeneralUtils.SetAncPosY(m_userName.GetComponent<RectTransform>(), userNameExtraHeight);

                m_borderAnimator.SetRightPosY(262f
                                              + 2 * (BORDER_HEIGHT_INCREASE / 2) * progress );

                if (p_progress > 0.001f)
                {
                    m_borderAnimator.SetLeftVisible(false);
                }else
                {
                    m_borderAnimator.SetLeftVisible(true);
                }
            }
            else if (m_currentFlip == m_bookData.Pages.Length / 2 - 2)
            {
                m_FrontCoverController.OnPageFlipBackwardUpdate( p_progress, m_currentFlip );

                m_pageRight.SetActive(false);

                // Returning to the third-last spread, the right page hides and elevation eases
                // from full at 0 to none at 1. The right borders come back only above 0.999.
                progress = 1 - p_progress;

                m_BackCoverController.OnPageFlipBackwardUpdate( p_progress, m_currentFlip );
                m_FrontCoverController.OnPageFlipBackwardUpdate( p_progress, m_currentFlip );

                m_coverBorderMiddleSkew.SetSkew(0, COVER_ELEVATION * progress);

                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * progress;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * progress;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_borderAnimator.SetLeftPosY(262f 
                                             + 2 * (BORDER_HEIGHT_INCREASE / 2) * progress );
                if (p_progress > 0.999f)
                {
                    m_borderAnimator.SetRightVisible(true);
                    m_borderAnimator.SetBottomRightVisible(true);
                }
                else
                {
                    m_borderAnimator.SetRightVisible(false);
                    m_borderAnimator.SetBottomRightVisible(false);
                }
            }

            // setting the highlight border to inactive to hide when flipping
            if (m_currentFlip == 1)
            {
                if (p_progress > 0.0001f)
                {
                    m_borderAnimator.m_borderCornerLeft.SetActive(false);
                }
                else
                {
                    m_borderAnimator.m_borderCornerLeft.SetActive(true);
                }
            }

            // Back cover contents hide on spreads under 65% of the book, e.g. flip 6 or lower for
            // 20 pages.
            if ( m_currentFlip / ( m_bookData.Pages.Length / 2f ) < 0.65f )
            {
                m_BackCoverController.m_Contents.SetActive(false);
            }

            HandleSkewDuringPagesBackward(p_progress);

            SetPagePosition(p_progress, false);
            SetSideBorderWidth(p_progress, false);
            SetBottomBorderWidth(p_progress, false);
            SetBottomBorderHeight(p_progress, false);
        }

        private void HandleSkewDuringPagesBackward(float p_progress)
        {   
            // Going back in the first half, elevation rises again. For 20 pages at f = 2, progress
            // 0 gives 0.8 → 0.6 → 0.5 and progress 1 gives 0.75, the same values the forward turn
            // settles at for flips 3 and 2.
            if (m_currentFlip > 0 && m_currentFlip < m_bookData.Pages.Length / 4)
            {
                float progress = 1f - p_progress;
                float maxPageFlips = (m_bookData.Pages.Length / 2f);
                float perPageElevation = 1f / maxPageFlips;

                // Inverse from the left page given the the logic and elevation
                float previousFlipElevation = perPageElevation * (maxPageFlips - (m_currentFlip - 1));
                float totalElevation = previousFlipElevation - perPageElevation * progress;

                // Times two and -1 to get a minus value on the negative side
                totalElevation = (totalElevation * 2) - 1;

                // Remove the elevationPerPage? Because there's no skew when we're on an spread == 0
                totalElevation = (totalElevation - perPageElevation * 2) / (1 - perPageElevation * 2);

                m_FrontCoverController.HandleSkewDuringPagesBackward(p_progress, m_currentFlip, totalElevation);

                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * totalElevation, 0);

                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_userName.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, USERNAME_ROTATION * totalElevation);

                float userNameExtraHeight = USERNAME_ORIGINAL_POSITION - 2f * totalElevation;
                GeneralUtils.SetAncPosY(m_userName.GetComponent<RectTransform>(), userNameExtraHeight);

                m_borderAnimator.SetRightPosY(262f 
                                              + 2 * (BORDER_HEIGHT_INCREASE / 2) * totalElevation);


                m_borderAnimator.SetRightVisible(true);
                m_borderAnimator.SetBottomRightVisible(true);

                if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
                {
                    if (p_progress > 0.999f)
                    {
                        m_borderAnimator.SetRightVisible(true);
                        m_borderAnimator.SetBottomRightVisible(true);
                    }
                    else
                    {
                        m_borderAnimator.SetRightVisible(false);
                        m_borderAnimator.SetBottomRightVisible(false);
                    }
                }
            }
            else if (m_currentFlip >= m_bookData.Pages.Length / 4)
            {
                float progress = p_progress;
                float maxPageFlips = (m_bookData.Pages.Length / 2f);
                float perPageElevation = 1f / maxPageFlips;
                // In the second half the +2 offsets the already decremented counter. For 20 pages
                // at f = 5, progress 0 gives 0.1 × (6 − 10) = −0.4 → 0.2 and progress 1 gives 0,
                // matching the forward values for flips 6 and 5.
                float previousFlipElevation = perPageElevation * ( m_currentFlip - 1 - maxPageFlips + 2);
                float totalElevation = previousFlipElevation - perPageElevation * progress;

                // Times two and -1 to get a minus value on the negative side
                totalElevation = totalElevation * 2 + 1;

                m_BackCoverController.HandleSkewDuringPagesBackward(p_progress, m_currentFlip, totalElevation);

                m_coverBorderMiddleSkew.SetSkew(0, COVER_ELEVATION * totalElevation);

                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * totalElevation;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);
                
                m_borderAnimator.SetLeftPosY(262f 
                                             + 2 * (BORDER_HEIGHT_INCREASE / 2) * totalElevation );
                if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
                {
                    m_pageRightNew.SetActive(false);
                    if (p_progress > 0.001f)
                    {
                        m_borderAnimator.SetLeftVisible(false);
                        m_borderAnimator.SetBottomLeftVisible(false);
                    }
                    else
                    {
                        m_borderAnimator.SetLeftVisible(true);
                        m_borderAnimator.SetBottomLeftVisible(true);
                    }
                    
                }
            }


            // ADJUST BORDER HEIGHT
			float l_leftProgress = m_currentFlip / (m_bookData.Pages.Length / 2f);
            float l_rightProgress = 1 - l_leftProgress;

            if (l_leftProgress < 0.25f)
            {
                l_leftProgress = 0;
            }
            m_borderAnimator.SetRightHeight(l_leftProgress * BORDER_HEIGHT_INCREASE + 520);
            
            if (l_rightProgress < 0.25f)
            {
                l_rightProgress = 0;
            }
			m_borderAnimator.SetLeftHeight(l_rightProgress * BORDER_HEIGHT_INCREASE + 520);
            m_borderAnimator.SetLeftHeight(520.05f);
            m_borderAnimator.SetRightHeight(520.05f);
        }
        
        /// <summary>
        /// Snaps everything to the resting layout of m_currentFlip, with no animation. It puts the
        /// right animations on the static pages, sets cover state, elevation, borders, shadows and
        /// sprites for one of five cases, and moves the book to its resting x.
        /// </summary>
        private void UpdatePageState()
        {
            //Setar posição certa da página aqui!
            SetPagePosition(1, true);
            SetSideBorderWidth(1, true);
            SetBottomBorderWidth(1, true);
            SetBottomBorderHeight(1, true);

            List<BookAnimation> l_leftNewAnim = null;
            List<BookAnimation> l_rightNewAnim = null;


            // For a middle spread f the left page takes page 2f − 1 and the right page takes page
            // 2f, e.g. 7 and 8 at f = 4. Flip 1 skips the left page and N/2 − 1 skips the right,
            // because a cover stands there.
            if (m_currentFlip != 0 && m_currentFlip != m_bookData.Pages.Length / 2)
            {
                if (m_currentFlip != 1)
                {
                    l_leftNewAnim = m_animationManager.GetAnimationsByPageIndex( 2 * m_currentFlip -1 );
                }
                if (m_currentFlip != m_bookData.Pages.Length / 2 - 1)
                {
                    l_rightNewAnim = m_animationManager.GetAnimationsByPageIndex( 2 * m_currentFlip );
                }
            }


            // mesma lógica - passa todos para pageAnimationContainerLeft, e quando estamos na página, passa só as de l_leftNewAnim
            foreach (BookAnimation animation in m_pageLeft.transform.GetComponentsInChildren<BookAnimation>(true))
            {
                animation.transform.SetParent(m_pageAnimationContainerLeft.transform, false);
                animation.gameObject.SetActive(false);
            }
            if (l_leftNewAnim != null)
            {
                foreach (BookAnimation animation in l_leftNewAnim)
                {
                    animation.transform.SetParent(m_pageLeft.transform, false);
                    animation.gameObject.SetActive(true);
                }
            }


            // mesma lógica - passa todos para pageAnimationContainerRight, e quando estamos na página, passa só as de l_rightNewAnim
            foreach (BookAnimation animation in m_pageRight.transform.GetComponentsInChildren<BookAnimation>(true))
            {
                animation.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                animation.gameObject.SetActive(false);
            }
            if (l_rightNewAnim != null)
            {
                foreach (BookAnimation animation in l_rightNewAnim)
                {
                    animation.transform.SetParent(m_pageRight.transform, false);
                    animation.gameObject.SetActive(true);
                }
            }


            // Both cover controllers receive the flip before the case-specific layout below.
            m_FrontCoverController.UpdatePageState ( m_currentFlip );
            m_BackCoverController.UpdatePageState ( m_currentFlip );

            // Closed on the front: full left elevation, only right-side borders, only the right
            // shadow, rounded cover sprites. The book moves to x = −190 × scale, the value
            // VerifyBookPosition gives at flip 0 with progress 0.
            if (m_currentFlip == 0)
            {
                m_borderAnimator.SetBottomRightHeight(BOTTOM_BORDER_BIGGER_HEIGHT, m_pageRightText, 18.0f);

                // The closed and cover-open states are drawn at full spine elevation.
                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION, 0);

                m_userName.SetActive(false);
                m_borderAnimator.SetLeftVisible(false);
                m_borderAnimator.SetRightPosY(266f);
                m_borderAnimator.SetRightVisible(true);
                m_borderAnimator.SetBottomLeftVisible(false);
                m_borderAnimator.SetBottomRightVisible(true);

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightshadowPos = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightshadowPos.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightshadowPos.anchoredPosition.y);

                //Centraliza livro
                Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
                float escala = GetComponent<RectTransform>().localScale.x;
                GetComponent<RectTransform>().DOAnchorPos(new Vector2(-190 * escala, pos.y), 0.0f);

                SetRoundedBorder();
            }

            else if (m_currentFlip == 1)
            {
                // Front cover open: full elevation, the username shows, and the front cover's
                // contents load page 1 while the left page is hidden.
                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION, 0);

                m_userName.SetActive(true);
                m_borderAnimator.SetLeftPosY(262f);
                m_borderAnimator.SetLeftVisible(false);
                m_borderAnimator.SetRightPosY(266f);
                m_borderAnimator.SetRightVisible(true);
                m_borderAnimator.SetBottomLeftVisible(false);
                m_borderAnimator.SetBottomRightVisible(true);
                JsonPage l_frontCoverData = m_bookData.GetPageByPageNumber( 1 );
                GetComponent<PagesLoader>().LoadPageImage( m_FrontCoverController.m_Contents, l_frontCoverData, true );

                m_pageLeft.SetActive(false);

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightshadowPos = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightshadowPos.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightshadowPos.anchoredPosition.y);

                SetNonRoundedBorder();
            }
            else if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                // The last open spread mirrors flip 1: elevation goes to the right half, the left
                // borders show and the back cover contents load page N − 2 in place of the right
                // page.
                m_coverBorderMiddleSkew.SetSkew(0, COVER_ELEVATION - 2);

                m_userName.SetActive(false);
                m_borderAnimator.SetLeftPosY(266f);
                m_borderAnimator.SetLeftVisible(true);
                m_borderAnimator.SetRightPosY(262f);
                m_borderAnimator.SetRightVisible(false);
                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetBottomRightVisible(false);
                JsonPage l_backCoverData = m_bookData.GetPageByPageNumber( m_bookData.Pages.Length - 2 );
                GetComponent<PagesLoader>().LoadPageImage( m_BackCoverController.m_Contents, l_backCoverData, true );
                m_pageRight.SetActive(false);

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightshadowPos = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightshadowPos.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightshadowPos.anchoredPosition.y);
                l_rightshadowPos.sizeDelta = new Vector2(400, l_rightshadowPos.sizeDelta.y);

                SetNonRoundedBorder();
            }
            else if (m_currentFlip == m_bookData.Pages.Length / 2)
            {
                // Closed on the back: page N − 2 is loaded into the revealed page and then hidden.
                // The right shadow moves to x = −374 at width 410, and the book moves to 190 ×
                // scale.
                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_coverBorderMiddleSkew.SetSkew(0, COVER_ELEVATION - 2);

                m_userName.SetActive(false);
                m_borderAnimator.SetLeftPosY(266f);
                m_borderAnimator.SetLeftVisible(true);
                m_borderAnimator.SetRightPosY(262f);
                m_borderAnimator.SetRightVisible(false);
                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetBottomRightVisible(false);
                JsonPage l_backCoverData = m_bookData.GetPageByPageNumber( m_bookData.Pages.Length - 2 );
                GetComponent<PagesLoader>().LoadPageImage( m_pageRightNew, l_backCoverData, false );
                m_pageRightNew.SetActive( false );

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_shadowsPos = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				l_shadowsPos.anchoredPosition = new Vector2(-374, l_shadowsPos.anchoredPosition.y );
                l_shadowsPos.sizeDelta = new Vector2(410, l_shadowsPos.sizeDelta.y);
                //Centraliza livro
                Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
                float escala = GetComponent<RectTransform>().localScale.x;
                GetComponent<RectTransform>().DOAnchorPos(new Vector2(190 * escala, pos.y), 0.0f);

                SetRoundedBorder();
            }
            else
            {
                // Middle spreads start flat and centred at x = 0 before the side-specific
                // elevation below.
                float containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION;
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                float middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION;
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                m_coverBorderMiddleSkew.SetSkew(0, 0);

                m_userName.SetActive(true);
                m_borderAnimator.SetLeftPosY(262f);
                m_borderAnimator.SetLeftVisible(true);
                m_borderAnimator.SetRightPosY(262f);
                m_borderAnimator.SetRightVisible(true);
                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetBottomRightVisible(true);

                JsonPage l_frontCoverData = m_bookData.GetPageByPageNumber( 1 );
                GetComponent<PagesLoader>().LoadPageImage( m_FrontCoverController.m_Contents, l_frontCoverData, true );

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightshadowPos = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightshadowPos.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightshadowPos.anchoredPosition.y);
                l_rightshadowPos.sizeDelta = new Vector2(400, l_rightshadowPos.sizeDelta.y);
                //Centraliza livro
                Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
                GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, pos.y), 0.0f);

                // Middle spreads in the first half get left-side elevation and the rest get
                // right-side elevation. For 20 pages at f = 4, e = 0.4 gives skew 4, container Y
                // 110, spine Y 8 and right border Y 263.6.
                if (m_currentFlip < m_bookData.Pages.Length / 4)
                {
                    m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * finalCoverElevationPercentageLeftPart, 0);

                    containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * finalCoverElevationPercentageLeftPart;
                    GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                    middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * finalCoverElevationPercentageLeftPart;
                    GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                    m_borderAnimator.SetRightPosY(262f
                                                  + 2 * (BORDER_HEIGHT_INCREASE / 2) * finalCoverElevationPercentageLeftPart);

                    m_borderAnimator.SetBottomLeftVisible(true);

                }
                else
                {
                    m_coverBorderMiddleSkew.SetSkew(0, COVER_ELEVATION * finalCoverElevationPercentageRigthPart);

                    containerCoverExtraHeight = PAGE_CONTAINER_ORIGINAL_POSITION + COVER_ELEVATION * finalCoverElevationPercentageRigthPart;
                    GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), containerCoverExtraHeight);

                    middleSpineExtraHeight = MIDDLE_SPINE_ORIGINAL_POSITION + COVER_ELEVATION * finalCoverElevationPercentageRigthPart;
                    GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), middleSpineExtraHeight);

                    m_borderAnimator.SetLeftPosY(262f
                                                 + 2 * (BORDER_HEIGHT_INCREASE / 2) * finalCoverElevationPercentageRigthPart);
                    
                }

                AdjustBordersHeight();

                SetNonRoundedBorder();
            }
        }
        
        /// <summary>
        /// Half the page count as a float, so 21 pages give 10.5 here, while the integer N / 2 used
        /// elsewhere gives 10.
        /// </summary>
        public float totalOfPageflips
        {
            get
            {
                return m_bookData.Pages.Length / 2f;
            }
        }

        public float elevationPerPage
        {
            get
            {
                return 1f / totalOfPageflips;
            }
        }

        /// <summary>
        /// Left-part elevation below the current spread: per-flip × (total − (2f − 1)). For 20
        /// pages at f = 2 that is 0.1 × 7 = 0.7.
        /// </summary>
        public float totalElevationPreviousFlipPercentageLeftPart
        {
            get
            {
                return elevationPerPage * (totalOfPageflips - (m_currentFlip * 2 - 1));
            }
        }

        /// <summary>
        /// Adds one per-flip step, so the 20-page example at f = 2 gives 0.8 and f = 4 gives 0.4.
        /// </summary>
        public float finalCoverElevationPercentageLeftPart
        {
            get
            {
                return totalElevationPreviousFlipPercentageLeftPart + elevationPerPage;
            }
        }

        /// <summary>
        /// Right-part counterpart: per-flip × (2f − 1 − total), e.g. 0.1 × (11 − 10) = 0.1 at f = 6
        /// for 20 pages.
        /// </summary>
        public float totalElevationPreviousFlipPercentageRightPart
        {
            get
            {
                return elevationPerPage * (m_currentFlip * 2 - 1 - totalOfPageflips);
            }
        }

        /// <summary>
        /// Plus one step, so f = 6 gives 0.2 and f = 8 gives 0.6 for 20 pages.
        /// </summary>
        public float finalCoverElevationPercentageRigthPart
        {
            get
            {
                return totalElevationPreviousFlipPercentageRightPart + elevationPerPage;
            }
        }
        
        /// <summary>
        /// The page container and the middle spine always receive the same x, so they move
        /// together.
        /// </summary>
        public void SetPagePosition(float p_progress, bool p_forward)
        {
            float pos_x = GetContanerXPosition(p_progress, p_forward);

            GeneralUtils.SetAncPosX(m_pageContainer.GetComponent<RectTransform>(), pos_x);
            GeneralUtils.SetAncPosX(m_coverSpineMiddle.GetComponent<RectTransform>(), pos_x);
        }
		
		/// <summary>
		/// Interpolates between resting container positions. Forward it runs from flip f's position
		/// at progress 0 to flip f + 1's at 1; backward it runs from f + 2's to f + 1's. On or past
		/// the closed back, forward returns flip f's position unchanged.
		/// </summary>
		public float GetContanerXPosition (float p_progress, bool p_forward)
		{
			float pos_x;

            if (p_forward)
			{
				if (m_currentFlip >= m_bookData.Pages.Length / 2)
                {
                    pos_x = GetContainerPositionX(m_currentFlip);
                }
				else
                {
                    // For 20 pages at f = 3 and p = 0.5: −2.486 + (1.029 + 2.486) × 0.5 ≈ −0.729.
                    float l_closedPosXPart1 = GetContainerPositionX(m_currentFlip);
                    float l_closedPosXPart2 = GetContainerPositionX(m_currentFlip + 1);
                    pos_x = l_closedPosXPart1 + (l_closedPosXPart2 - l_closedPosXPart1) * p_progress;
                }
			}
			else
			{
                float l_closedPosXPart1 = GetContainerPositionX(m_currentFlip + 1);
                float l_closedPosXPart2 = GetContainerPositionX(m_currentFlip + 2);
                pos_x = l_closedPosXPart2 + (l_closedPosXPart1 - l_closedPosXPart2) * p_progress;
			}

			return pos_x;
		}

        /// <summary>
        /// Resting x of the page container for a spread. The four spreads at or next to the covers
        /// return fixed constants, and the rest are spaced evenly from CONTAINER_POSITION_INITIAL
        /// at flip 2.
        /// </summary>
        private float GetContainerPositionX(int currentFlip)
        {
            // Books under 28 pages divide the range by N/2 − 3 and pull the last open spread in by
            // 2.5; longer books use N/2 − 4 and no pull.
            int l_flipOffset = m_bookData.Pages.Length < 28 ? 3 : 4;
            float l_lastFlipOffset = m_bookData.Pages.Length < 28 ? 2.5f : 0f;

			if (currentFlip == 0)
            {
                return CONTAINER_POSITION_CLOSED_FRONT;
            }
            if (currentFlip == m_bookData.Pages.Length / 2)
            {
				return CONTAINER_POSITION_CLOSED_BACK;
            }
            if (currentFlip == 1)
            {
				return CONTAINER_POSITION_FIRST_FLIP;
            }
            if (currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                return CONTAINER_POSITION_LAST_FLIP - l_lastFlipOffset;
            }

            float initialPosition = CONTAINER_POSITION_INITIAL;
            float finalPosition = CONTAINER_POSITION_FINAL;
            // For 20 pages the step is 24.6 / 7 ≈ 3.514, so f = 5 gives 3 × 3.514 − 6 ≈ 4.54. For
            // 32 pages it is 24.6 / 12 = 2.05, and f = 14 reaches 18.6.
            float posPerFlip = (finalPosition - initialPosition) / (m_bookData.Pages.Length / 2 - l_flipOffset);
            float posx = ((currentFlip - 2) * posPerFlip) + initialPosition;
            return posx;
        }
        
        /// <summary>
        /// Moves width from the right side border to the left one as the reader advances. Flip 1
        /// gives the left border 0, and each further flip adds 29 / (N/2 − 2).
        /// </summary>
        public void SetSideBorderWidth(float p_progress, bool forward)
        {
            float anchorPosWidth = SIDE_BORDER_BIGGER_WIDTH; 
            float differencebetweenflip = (1f / (m_bookData.Pages.Length / 2 - 2)) * anchorPosWidth;
            float currentColPos = ((m_currentFlip - 1f) /  (m_bookData.Pages.Length / 2 - 2) * anchorPosWidth);
            if (forward)
            {
                // Forward progress grows from one step below flip f's width to flip f's width, and
                // backward shrinks from one step above. For 20 pages the step is 3.625; at f = 3
                // and p = 0.5 the left width is 7.25 − 3.625 + 1.8125 = 5.4375 and the right width
                // is 23.5625.
                currentColPos = currentColPos - differencebetweenflip + differencebetweenflip * p_progress;
            }
            else
            {
                currentColPos = currentColPos + differencebetweenflip - differencebetweenflip * p_progress;
            }

            m_borderAnimator.SetLeftWidth(currentColPos);

            float anchorAuxPosWidth = SIDE_BORDER_BIGGER_WIDTH - currentColPos;
            m_borderAnimator.SetRightWidth(anchorAuxPosWidth);


        }

        public void SetBottomBorderWidth(float p_progress, bool forward)
        {
            // Bottom border widths move through the 4-unit range between 407 and 411 with the same
            // per-flip stepping as the side borders.
            float anchorPosWidth = 4f; // 411 - 407
            float differencebetweenflip = (1f / (m_bookData.Pages.Length / 2 - 2)) * anchorPosWidth;
            float currentColPos = BOTTOM_BORDER_SMALLER_WIDTH + ((m_currentFlip - 1f) / (m_bookData.Pages.Length / 2 - 2) * anchorPosWidth);
            if (forward)
            {
                currentColPos = currentColPos - differencebetweenflip + differencebetweenflip * p_progress;
            }
            else
            {
                currentColPos = currentColPos + differencebetweenflip - differencebetweenflip * p_progress;
            }




            // Extra width is 0 on the closed spreads and fades out on the cover-adjacent spreads
            // (6 × (1 − p)). It fades in on flip 2 going forward or on the third-last spread going
            // backward, and is a full 6 otherwise.
            float extraWidth = BOTTOM_BORDER_EXTRA_WIDTH;

            if (m_currentFlip == 0 || m_currentFlip == m_bookData.Pages.Length / 2)
            {
                extraWidth = 0;
            }
            else if (m_currentFlip == 1 || m_currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                extraWidth = BOTTOM_BORDER_EXTRA_WIDTH * (1 - p_progress);
            }
            else if ((m_currentFlip == 2 && forward) || (m_currentFlip == m_bookData.Pages.Length / 2 - 2 && !forward))
            {
                extraWidth = BOTTOM_BORDER_EXTRA_WIDTH * p_progress;
            }

            // At flip 1 the bottom-left border is sized from its right end at x = 185 with the
            // fraction 1 − p; other spreads set the width and put its x back to 185.
            if (m_currentFlip == 1)
            {
                m_borderAnimator.SetBottomLeftWidthFromRight(SIDE_BORDER_ORIGINAL_X, currentColPos + extraWidth, 1 - p_progress);
            }
            else
            {
                m_borderAnimator.SetBottomLeftWidth(currentColPos + extraWidth);

                m_borderAnimator.m_borderBottomLeft.GetComponent<RectTransform>().anchoredPosition = new Vector2( SIDE_BORDER_ORIGINAL_X, m_borderAnimator.m_borderBottomLeft.GetComponent<RectTransform>().anchoredPosition.y );
            }



            // The right width mirrors the left within the range: for 20 pages at rest on f = 3,
            // left is 408, so right is 411 − 408 + 407 = 410, and each gets 6 extra when it
            // applies.
            float anchorAuxPosWidth = BOTTOM_BORDER_BIGGER_WIDTH - currentColPos + BOTTOM_BORDER_SMALLER_WIDTH;

            // On the spread before the back, the bottom-right border is sized from its left end
            // instead, using the left-side width.
            if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
            {
                m_borderAnimator.SetBottomRightWidthFromLeft(SIDE_BORDER_ORIGINAL_X, currentColPos + extraWidth, 1 - p_progress);
            } 
            else
            {
                m_borderAnimator.SetBottomRightWidth(anchorAuxPosWidth + extraWidth);
                m_borderAnimator.m_borderBottomRight.GetComponent<RectTransform>().anchoredPosition = new Vector2( SIDE_BORDER_ORIGINAL_X, m_borderAnimator.m_borderBottomRight.GetComponent<RectTransform>().anchoredPosition.y );
            }
        }

        public void SetBottomBorderHeight(float p_progress, bool forward)
        {
            float anchorPosHeight = 8f; // 19 - 11
            float differencebetweenflip = (1f / (m_bookData.Pages.Length / 2 - 2)) * anchorPosHeight;
            // Heights step through the 8 units between 11 and 19. For 20 pages at rest on f = 3
            // the step is 1, so left is 13 and right is 19 − 13 + 11 = 17.
            float currentColPos = BOTTOM_BORDER_SMALLER_HEIGHT + ((m_currentFlip - 1f) / (m_bookData.Pages.Length / 2 - 2) * anchorPosHeight);
            if (forward)
            {
                currentColPos = currentColPos - differencebetweenflip + differencebetweenflip * p_progress;
            }
            else
            {
                currentColPos = currentColPos + differencebetweenflip - differencebetweenflip * p_progress;
            }

            // adjust bottomleft to text
            m_borderAnimator.SetBottomLeftHeight(currentColPos, m_pageLeftText, -1f);

            float anchorAuxPosHeight = BOTTOM_BORDER_BIGGER_HEIGHT - currentColPos + BOTTOM_BORDER_SMALLER_HEIGHT;
            // adjust bottomright to text
            m_borderAnimator.SetBottomRightHeight(anchorAuxPosHeight, m_pageRightText, -1f);
        }

        // setActive para todos os elementos de uma animList
        public void SetActiveAnimationList(List<BookAnimation> animList, bool active)
        {
            // A null list is ignored so callers can pass lists the click methods never filled.
            if (animList != null)
            {
                foreach (BookAnimation animation in animList)
                {
                    animation.gameObject.SetActive(active);
                }
            }
        }

        /// <summary>
        /// Gives each animation the same cut line as its page. The line is converted from 0–1 page
        /// coordinates, with the page 380 wide and 520 high, into the animation's own 0–1 space
        /// using its anchored position and size.
        /// </summary>
        public void UpdateAnimShaderValues(List<BookAnimation> p_animList, Vector2 p_v1, Vector2 p_v2)
        {
            if (p_animList == null)
            {
                return;
            }

            foreach (BookAnimation animation in p_animList)
            {

                Material material = animation.GetComponent<RawImage>().materialForRendering;

                float pos_x = animation.GetComponent<RectTransform>().anchoredPosition.x;
                float pos_y = animation.GetComponent<RectTransform>().anchoredPosition.y;
                float width = animation.GetComponent<RectTransform>().sizeDelta.x;
                float height = animation.GetComponent<RectTransform>().sizeDelta.y;

                // Example: an animation at (100, −200), 100 × 50 in size, with a page vertex at
                // (0.5, 0.5) gives x = (190 − 100) / 100 = 0.9 and y = (260 − 200) / 50 = 1.2,
                // written as 1 − 1.2 = −0.2.
                float v1x = (380 * p_v1.x - pos_x) / width;
                float v1y = (520 * (1 - p_v1.y) + pos_y) / height;
                float v2x = (380 * p_v2.x - pos_x) / width;
                float v2y = (520 * (1 - p_v2.y) + pos_y) / height;

                LineCutterShaderUtils.StartLineCutterShader( material );

                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1x, v1x);
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex1y, 1-v1y);
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2x, v2x);
                BookplayerShaderUtils.SetFloat(material, BookplayerShaderUtils.m_spVertex2y, 1-v2y);


            }
        }

        /// <summary>
        /// Switches cover sprites part-way through a cover turn. Leaving the front cover turns
        /// non-rounded past 0.3, and closing on the back turns rounded past 0.7. Backward turns use
        /// the mirrored thresholds, and middle spreads are left unchanged.
        /// </summary>
        private void UpdateCoverSprite(float p_progress, bool p_isFoward)
        {
            if (p_isFoward)
            {
                if (m_currentFlip == 0 || m_currentFlip == 1)
                {
                    if (p_progress > 0.3f)
                    {
                        SetNonRoundedBorder();
                    }
                    else
                    {
                        SetRoundedBorder();
                    }
                }
                else if (m_currentFlip == m_bookData.Pages.Length / 2)
                {
                    if (p_progress > 0.7f)
                    {
                        SetRoundedBorder();
                    }
                    else
                    {
                        SetNonRoundedBorder();
                    }
                }
            }
            else
            {
                if (m_currentFlip == 0)
                {
                    if (p_progress < 0.7f)
                    {
                        SetNonRoundedBorder();
                    }
                    else
                    {
                        SetRoundedBorder();
                    }
                }
                else if (m_currentFlip == m_bookData.Pages.Length / 2 - 1)
                {
                    if (p_progress < 0.3f)
                    {
                        SetRoundedBorder();
                    }
                    else
                    {
                        SetNonRoundedBorder();
                    }
                }
                
            }
        }

        /// <summary>
        /// Applies the rounded cover sprites and the 272-high middle border only when they are not
        /// already in use, so calling it on every frame of a turn does not repeat the work.
        /// </summary>
        private void SetRoundedBorder()
        {
            if (!m_usingRoundedBorder)
            {
                m_FrontCoverController.GetComponent<Image>().sprite = m_CoverImageRounded;
                m_BackCoverController.GetComponent<Image>().sprite = m_CoverImageRounded;
                Vector2 size = m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta;
                m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, 272f);
                m_usingRoundedBorder = true;
            }
        }

        /// <summary>
        /// Restores the non-rounded sprites and the 544 middle border height, again only on a state
        /// change.
        /// </summary>
        private void SetNonRoundedBorder()
        {
            if (m_usingRoundedBorder)
            {
                m_FrontCoverController.GetComponent<Image>().sprite = m_CoverImageNonRounded;
                m_BackCoverController.GetComponent<Image>().sprite = m_CoverImageNonRounded;
                Vector2 size = m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta;
                m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, MIDLE_BORDER_ORIGINAL_HEIGHT);
                m_usingRoundedBorder = false;
            }
        }

        /// <summary>
        /// Redraws highlights for the current audio time except on the closed front cover.
        /// </summary>
        public void UpdateHighlights()
        {
            if ( m_currentFlip != 0 )
            {
                float l_time = m_audioPlayer.GetCurrentAudioTime();
                // In pause-after-page mode the time is capped just before the break of page 2f,
                // the current right page. The index check keeps 2f below the page count, e.g. a
                // break of 40.0 caps the time at 39.96.
                if ( m_shouldPauseAfterPageFinish && !m_audioPlayer.m_disablePauseAfterPage &&
                     m_currentFlip * 2 < m_bookData.Pages.Length )
                {
                    float l_wordBreakTime = m_bookData.Pages[ m_currentFlip * 2 ].BreakPos.Value * 0.999f;
                    if ( l_time > l_wordBreakTime )
                    {
                        l_time = l_wordBreakTime;
                    }
                }

                m_highlightPlayer.UpdateHighlights( l_time );
            }
        }
    }
}
