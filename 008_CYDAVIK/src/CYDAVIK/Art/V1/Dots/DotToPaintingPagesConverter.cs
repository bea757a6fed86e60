/*
 * Switches the scene from dot-to-dot to painting pages and resizes the board for the art toolbox.
 * A PrepareToChangeActivityTypeOC makes it run ChangeActivityToPaintingPagesIC through the facade.
 * The resulting ChangeActivityToPaintingPagesOC turns the dot controller off and the painting
 * controller on, then builds the toolbox under artToolboxHolder one frame later. The phone and
 * tablet scale commands narrow globalBoardScaleHolder by the toolbox width and restore its z. From
 * Awake until then, the holder sits at z 150.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Bundles;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Art.V1.PaintingPages;
using UnityEngine;
using UnityEngine.UI;
using Rect = UnityEngine.Rect;
using Object = UnityEngine.Object;
using Newtonsoft.Json;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToPaintingPagesConverter : MonoBehaviour, IMonoListener<ChangeActivityToPaintingPagesOC>, IMonoListener<PrepareToChangeActivityTypeOC>,
        IMonoListener<ScaleBoardForPhonesOC>, IMonoListener<ScaleBoardForTabletsOC>
    {
        /// <summary>
        /// Name of the scene object that Create and Find look up; the converter component lives on
        /// that object.
        /// </summary>
        private const string CONTAINER_NAME = "DrawingSurface";
        private const int DEFAULT_TOOL_ID = 0;
        private const int DEFAULT_TOOL_CONTAINER_ID = 0;
        private const int DEFAULT_COLOR_ID = 0;
        private const float INVISIBLE_POSITION_Z = 150f;

        private DotToDotActivityController m_monoUIBridge;
        private DotToDotDrawingController m_ddDrawControll;
        private PaintingPagesViewBuilder m_ppViewBuilder;
        private DotToPaintingDrawingController m_ppDrawControll;
        private int m_levelDifficulty;
        private ArtToolBox m_artToolBox;
        private Transform m_parentArtToolbox;
        /// <summary>
        /// The holder's local z as captured in Awake, put back whenever the board is shown again.
        /// </summary>
        private float m_defaultPositionZ;

        public GameObject globalBoardScaleHolder;
        public GameObject artToolboxHolder;

        public DotToPaintingPagesConverter()
        {

        }

        /// <summary>
        /// Returns the converter on the DrawingSurface object, adding one if it is missing. Unlike
        /// Find, it needs that object to exist, because GetComponent is called on the lookup
        /// result.
        /// </summary>
        public static DotToPaintingPagesConverter Create()
        {
            var converterContainer = GameObject.Find(CONTAINER_NAME);
            var convSingleton = converterContainer.GetComponent<DotToPaintingPagesConverter>();
            if (convSingleton == null)
                convSingleton = converterContainer.AddComponent<DotToPaintingPagesConverter>();
            return convSingleton;
        }
        /// <summary>
        /// Returns null when either the object or the component is missing, and never adds a
        /// component.
        /// </summary>
        public static DotToPaintingPagesConverter Find()
        {
            var converterContainer = GameObject.Find(CONTAINER_NAME);
            DotToPaintingPagesConverter result = null;
            if (converterContainer != null)
            {
                result = converterContainer.GetComponent<DotToPaintingPagesConverter>();
            }

            return result;
        }

        /// <summary>
        /// Both drawing controllers must sit on this same object, and globalBoardScaleHolder must
        /// be assigned before Awake. Its z is read before hiding, so the stored default is the real
        /// value rather than 150.
        /// </summary>
        private void Awake()
        {
            m_ddDrawControll = GetComponent<DotToDotDrawingController>();
            m_ppDrawControll = GetComponent<DotToPaintingDrawingController>();
            m_defaultPositionZ = globalBoardScaleHolder.transform.localPosition.z;
            setCanvasVisibility(false);
            Initialize();
        }

        private void Initialize()
        {
            m_ppDrawControll.enabled = false;
        }

        /// <summary>
        /// m_parentArtToolbox is set first because InitArtToolbox builds the toolbox under it.
        /// </summary>
        private void SetToolbox(Transform parentToolbox)
        {
            m_parentArtToolbox = parentToolbox;
            InitArtToolbox();
            DotToDotDrawingController.instance.SetCanvasOutlineAsLast();
        }

        public void ChangeActivityToPaintingPages()
        {
            Facade.instance.Run(new ChangeActivityToPaintingPagesIC());
        }

        /// <summary>
        /// Mask ids start at 1: the first texture named in the toolMasks JSON asset gets id 1, the
        /// second id 2. A named asset that is not a Texture2D is added with a null texture, because
        /// the cast uses as.
        /// </summary>
        private void OnToolMasksLoaded(LayoutBundlePackage package)
        {
            TextureFillInfoContainer toolMasks = new TextureFillInfoContainer();
            Object toolMasksJson = package.GetAsset("toolMasks");
            ToolMasks masks = JsonConvert.DeserializeObject<ToolMasks>(toolMasksJson.ToString());
            var texture_names = masks.mask_textures;
            for (int i = 0, cc = texture_names.Count; i < cc; i++)
            {
                Texture2D texture2Dloaded = package.GetAsset(texture_names[i]) as Texture2D;
                toolMasks.Add(new TextureFillInfo(id: i + 1, angle: FillingTextureRotation.NO_ROTATION, texture: texture2Dloaded));
            }
            Facade.instance.Run(new ChangeActivityToPaintingPagesIC(toolMasks));
        }

        /// <summary>
        /// Waits one frame before building the toolbox, so the build runs after the handler that
        /// started the coroutine has returned.
        /// </summary>
        public IEnumerator CreateArtToolbox()
        {
            yield return null;
            SetToolbox(artToolboxHolder.transform);
        }

        private void InitArtToolbox()
        {
            m_artToolBox = ArtToolBox.Create(m_parentArtToolbox.transform);
            m_artToolBox.transform.SetAsFirstSibling();

            // Difficulty 0 or 1 passes true as the first draw-tool flag, as in
            // SetDrawingModeForDrawTool(true, true, true). Difficulty 2 or higher passes false
            // there and in the third flag for both tools. m_levelDifficulty is set by the
            // change-activity handler before this runs.
            if (m_levelDifficulty < 2)
            {
                m_artToolBox.SetDrawingModeForDrawTool(true, true, true);
                m_artToolBox.SetDrawingModeForLineTool(false, true, true);
            }
            else
            {
                m_artToolBox.SetDrawingModeForDrawTool(false, true, false);
                m_artToolBox.SetDrawingModeForLineTool(false, true, false);
            }

            m_artToolBox.SetDrawingModeForTextTool(false, false, false);
            m_artToolBox.SetDrawingModeForShapeTool(false, true, false);

            m_artToolBox.InitToolModes(true, false, true, true);
            m_artToolBox.doneButtonEnable = true;
            // Needs m_monoUIBridge, which is looked up only in the prepare and scale handlers.
            // OnArtToolboxCreated is passed as the callback.
            m_monoUIBridge.ChangeUItoPaintingPages(artToolboxHolder.GetComponent<RectTransform>(), OnArtToolboxCreated);
        }

        private void OnArtToolboxCreated()
        {
            m_artToolBox.Initialize(new Color());
            m_ppDrawControll.OnArtToolboxCreated();
        }

        /// <summary>
        /// Hiding takes effect at once, but showing waits for the end of the frame. The x and y are
        /// read now, so x or y changes made later in the same frame are overwritten by these stored
        /// values.
        /// </summary>
        void setCanvasVisibility(bool isVisible)
        {
            Vector3 position = Vector3.zero;
            if (isVisible)
            {
                position = new Vector3(globalBoardScaleHolder.transform.localPosition.x, globalBoardScaleHolder.transform.localPosition.y, m_defaultPositionZ);
                StartCoroutine(SetCanvasVisible(position));   
            }
            else
            {
                position = new Vector3(globalBoardScaleHolder.transform.localPosition.x, globalBoardScaleHolder.transform.localPosition.y, INVISIBLE_POSITION_Z);
                globalBoardScaleHolder.transform.localPosition = position;   
            }
        }

        IEnumerator SetCanvasVisible(Vector3 position)
        {
            yield return new WaitForEndOfFrame();
            globalBoardScaleHolder.transform.localPosition = position;
        }

        /// <summary>
        /// The difficulty is stored before the coroutine starts so that InitArtToolbox, a frame
        /// later, reads this level's value.
        /// </summary>
        public float HandleOC(ChangeActivityToPaintingPagesOC command)
        {
            m_levelDifficulty = command.levelDifficulty;
            m_ddDrawControll.enabled = false;
            m_ppDrawControll.enabled = true;
            m_ppDrawControll.InitializeDrawingTexture(command.doc);
            m_ppDrawControll.SetPaintingModeActive(true);

            StartCoroutine(CreateArtToolbox());
            return 0;
        }

        /// <summary>
        /// Looks up the UI bridge here so the toolbox step later in the chain has it, then starts
        /// the activity change.
        /// </summary>
        public float HandleOC(PrepareToChangeActivityTypeOC command)
        {
            if (m_monoUIBridge == null)
                m_monoUIBridge = DotToDotActivityController.Find();

            ChangeActivityToPaintingPages();
            return 0;
        }

        public float HandleOC(ScaleBoardForPhonesOC command)
        {
            if (m_monoUIBridge == null)
                m_monoUIBridge = DotToDotActivityController.Find();

            // The width is reduced from its current value, so each call narrows the holder again,
            // while the anchored position is set absolutely. For example, a 2048-wide holder with
            // a 200-wide toolbox becomes 1848 wide at x -100. With a centred pivot, that keeps the
            // left edge and frees 200 on the right.
            var globalHolderXform = globalBoardScaleHolder.GetComponent<RectTransform>();
            globalHolderXform.sizeDelta = new Vector2(globalHolderXform.sizeDelta.x - ArtToolBox.GetWidth(), globalHolderXform.sizeDelta.y);
            globalHolderXform.anchoredPosition = new Vector2(-ArtToolBox.GetWidth() / 2f, 0);

            m_monoUIBridge.ScaleBoardForPhones(globalBoardScaleHolder, command.targetTexture);
            setCanvasVisibility(true);

            return 0;
        }

        /// <summary>
        /// Resizes the holder the same way as the phone handler and passes it to the same bridge
        /// method.
        /// </summary>
        public float HandleOC(ScaleBoardForTabletsOC command)
        {
            if (m_monoUIBridge == null)
                m_monoUIBridge = DotToDotActivityController.Find();

            var globalHolderXform = globalBoardScaleHolder.GetComponent<RectTransform>();
            globalHolderXform.sizeDelta = new Vector2(globalHolderXform.sizeDelta.x - ArtToolBox.GetWidth(), globalHolderXform.sizeDelta.y);
            globalHolderXform.anchoredPosition = new Vector2(-ArtToolBox.GetWidth() / 2f, 0);

            m_monoUIBridge.ScaleBoardForPhones(globalBoardScaleHolder, command.targetTexture);
            setCanvasVisibility(true);

            return 0;
        }
    }
}
