/*
 * Drives the art activity toolbox. Create instantiates it from a device-specific prefab, and Start
 * wires the ToolSet, ToolPanel, ColorPicker, ShapePanel and LinePanel widgets. Taps and swipes on
 * those widgets are turned into commands run through Facade.instance. The answers come back as OC
 * commands in the HandleOC methods, which move the icons to the confirmed state and raise the
 * public events the activity listens to. m_ToolContainerDrawingModeDict holds the allowed drawing
 * modes per container and listToolContainer holds the reachable containers, and together they
 * decide where the navigation arrows can go. InitToolModes has to run before the first
 * SelectDrawingModeContainerOC is handled, and voice-overs only play after the asset request
 * started by Initialize(Color) has answered.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Art.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.ArtActivities.UI.ArtTollBox;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Class represents a toolbox panel. It contains three palettes - ToolSet, Tools & ColorPicker. 
    /// </summary>
    public class ArtToolBox : MonoBehaviour, IMonoListener<SelectColorOC>, IMonoListener<SelectToolOC>,
        IMonoListener<SelectToolContainerOC>, IMonoListener<SwapHandOC>, IMonoListener<SelectDrawingModeOC>, IMonoListener<SelectDrawingModeContainerOC>
    {
        public delegate void ToolSelectDelegate(int selectedIndex);

        public delegate void ChooseHandDelegate(bool isLeftHand);

        public delegate void ChooseColorDelegate(Color color);

        public delegate void ButtonActionDelegate();

        /// <summary>
        /// Only NONE is read in this class: its value 0 is compared with the hand selector's item
        /// index in SwapHand and TapSwapHand.
        /// </summary>
        public enum ClickColorModeState
        {
            NONE,
            LEFT,
            RIGHT
        }

        /// <summary>
        /// Values double as item indices of the tool navigation list and as container ids in
        /// commands, and the code casts freely between int and this enum, so DRAW_TOOL=0 through
        /// SHAPE_TOOL=3 must keep this order. EXTRA_DRAW_TOOL is only sent as a container id when
        /// masked filling is chosen, and Awake gives it no drawing-mode entry.
        /// </summary>
        public enum ToolContainerState
        {
            DRAW_TOOL,
            TEXT_TOOL,
            LINE_TOOL,
            SHAPE_TOOL,
            EXTRA_DRAW_TOOL
        }

        /// <summary>
        /// Values 0 to 2 match the color-mode navigation list indices and are mapped to DrawingMode
        /// by GetDrawingMode. NONE (3) is the start value of m_currentChooseDrawingModeState, so
        /// the first confirmed mode always counts as a change.
        /// </summary>
        public enum DrawingModeState
        {
            MASKED_FILLING,
            NORMAL,
            MASKED_DRAWING,
            NONE
        }

        public delegate void ToolContainerDelegate(ToolContainerState state);

        public event ButtonActionDelegate ButtonClear;

        public event ButtonActionDelegate ButtonUndo;

        public event ButtonActionDelegate ButtonDone;

        public event ToolContainerDelegate ChooseToolContainer;

        public event ToolSelectDelegate ChooseTool;

        public delegate void DrawingModeDelegate(DrawingModeState state);

        public event DrawingModeDelegate ChooseDrawingMode;

        public event ChooseHandDelegate ChooseHand;

        public event ChooseColorDelegate ChooseColor;

        /// <summary>
        /// Raised from DrawToolsSelected when the text container is tapped while it is already
        /// current, carrying the toggled text-mode flag.
        /// </summary>
        public event ClickMode SelectTextMode;

        public delegate void ClickMode(bool isActive);

        /// <summary>
        /// GetSoundAssets appends an underscore and the ISO language code to this prefix.
        /// OnSoundAssetsReceived rebuilds the same key with a literal prefix to read the payload.
        /// </summary>
        public const string SOUND_ASSETS_KEY = "ArtToolBox";
        private const string PREFAB_NAME_TABLET = "ArtToolBoxTablet";
        private const string CONTAINER_NAME_TABLET = "ArtToolBoxTablet";
        private const string PREFAB_NAME_PHONE = "ArtToolBoxPhone";
        private const string CONTAINER_NAME_PHONE = "ArtToolBoxPhone";
        private const string BUNDLE_ID_TABLET = "arttoolboxtablet";
        private const string BUNDLE_ID_PHONE = "arttoolboxphone";
        private const string ASSET_SHAPE_FRAME_TABLET = "ShapeFrameTablet";
        private const string ASSET_SHAPE_FRAME_PHONE = "ShapeFramePhone";
        /// <summary>
        /// Set on voice-over and drawing-mode sound configs so that OnDestroy can release them with
        /// one ReleaseByTag call.
        /// </summary>
        private const string ART_TOOLBOX_SOUND_TAG = "ArtToolboxSounds";

        [SerializeField] private ToolSet m_toolSetPanel;
        [SerializeField] private ToolPanel m_toolBoxPanel;
        [SerializeField] private ColorPicker m_colorPickerPanel;
        [SerializeField] private ShapePanel m_toolShapePanel;
        [SerializeField] private LinePanel m_toolLinePanel;

        /// <summary>
        /// Set in Start and cleared in OnDestroy. Find returns it before falling back to a scene
        /// search by ContainerName.
        /// </summary>
        private static ArtToolBox m_cachedInstance;
        private ActiveToolView m_activeToolView;
        /// <summary>
        /// Container id last confirmed by a SelectToolContainerOC. It is kept as int so it can be
        /// compared directly with navigation list indices.
        /// </summary>
        private int m_currentToolContainer;
        /// <summary>
        /// Index of the drawing mode last confirmed by SelectDrawingModeOC. The switch handlers
        /// snap the mode list back to it, so the icon only moves once the command answers.
        /// </summary>
        private int m_currentColorMode;
        /// <summary>
        /// Container for which ChooseToolContainer was last raised. It starts at DRAW_TOOL because
        /// that is the enum's zero value.
        /// </summary>
        private ToolContainerState m_currentChooseToolContainerState;
        private int m_currentSelectTool;
        /// <summary>
        /// The enabled DrawingController picked in the private Initialize. Its isBlocked flag is
        /// set while the shape container is active, and UndoAction and ClearDoodle return early
        /// while it is set.
        /// </summary>
        private DrawingController m_drawingSurface;
        private bool m_selectedTextModeState;
        private bool m_canTextModeChangeColor;
        /// <summary>
        /// Static because Create loads it before any instance exists. It stays set until an
        /// instance's OnDestroy clears it.
        /// </summary>
        private static GameObject m_shapeFrameObject;
        /// <summary>
        /// Becomes true only at the end of OnSoundAssetsReceived. It guards the sound code that
        /// indexes m_soundMap directly.
        /// </summary>
        private bool isSoundInitialized;
        private Dictionary<string, string> m_soundMap;
        private Dictionary<string, SoundConfigParamObject> m_voiceovers;
        /// <summary>
        /// Reachable containers in ascending enum order. The list is filled once, on the first
        /// SelectDrawingModeContainerOC, and stays empty until then, which InitDrawingMode waits
        /// on.
        /// </summary>
        private List<ToolContainerState> listToolContainer = new List<ToolContainerState>();
        /// <summary>
        /// Each list is built by RestrictDrawingMode in MASKED_FILLING, NORMAL, MASKED_DRAWING
        /// order, so it is always ascending. The switching helpers rely on that order.
        /// </summary>
        private Dictionary<ToolContainerState, List<DrawingModeState>> m_ToolContainerDrawingModeDict = new Dictionary<ToolContainerState, List<DrawingModeState>>();
        /// <summary>
        /// Filled only by InitToolModes and read with the indexer in InitToolContainerList, so all
        /// four real containers need an entry.
        /// </summary>
        private Dictionary<ToolContainerState, bool> m_listAvailableToolMode = new Dictionary<ToolContainerState, bool>();
        private DrawingModeState m_currentChooseDrawingModeState = DrawingModeState.NONE;
        /// <summary>
        /// Colors painted on the text-mode image: the first when text mode is shown as active, the
        /// second when it is shown as inactive.
        /// </summary>
        private Color m_activeColorDrawingMode = new Color(0.99f, 0.47f, 0.07f);
        private Color m_inactiveColorDrawingMode = new Color(0.13f, 0.53f, 0.93f);

        /// <summary>
        /// Constant width of panel on phone
        /// </summary>
        private static float WIDTH_PHONE = 250f;

        /// <summary>
        /// Constant width of panel on tablet
        /// </summary>
        private static float WIDTH_TABLET = 182f;

        /// <summary>
        /// Shape layer id, set ColorableChar
        /// </summary>
        public int shapeLayerId { get; set; }

        /// <summary>
        /// Main ColorableChar id
        /// </summary>
        public int mainLayerId { get; set; }

        /// <summary>
        /// Current switch toolset mode (first component in toolbar)
        /// </summary>
        public int currentToolContainer
        {
            get { return m_currentToolContainer; }
        }

        /// <summary>
        /// Current select tool
        /// </summary>
        public int currentSelectTool
        {
            get { return m_currentSelectTool; }
        }

        /// <summary>
        /// Color currently selects in the color tab of toolset
        /// </summary>
        public Color selectedColor
        {
            get { return m_toolSetPanel.currentColor; }
        }

        /// <summary>
        /// Currently selected toolset icon index (toolContainer)
        /// </summary>
        public int indexItemToolGroup
        {
            get { return m_toolSetPanel.indexItemToolGroup; }
        }

        /// <summary>
        /// Current selected color mode (third component on toolset)
        /// </summary>
        public int indexItemColorMode
        {
            get { return m_toolSetPanel.indexItemColorMode; }
        }

        /// <summary>
        /// Done button component, interactivity can be set here on/off
        /// </summary>
        public bool doneButtonEnable
        {
            get { return m_toolSetPanel.doneButton.interactable; }
            set { m_toolSetPanel.doneButton.interactable = value; }
        }

        /// <summary>
        /// Panel width
        /// </summary>
        public float width
        {
            // Scaled by this object's local scale: a 250-wide toolset under a localScale.x of 0.5
            // reports 125.
            get { return m_toolSetPanel.GetComponent<RectTransform>().sizeDelta.x * transform.localScale.x; }
        }

        /// <summary>
        /// Panel height
        /// </summary>
        public float height
        {
            get { return m_toolSetPanel.GetComponent<RectTransform>().sizeDelta.y * transform.localScale.y; }
        }

        /// <summary>
        /// Shape frame like circle or square
        /// </summary>
        public GameObject ShapeFrameObject
        {
            get { return m_shapeFrameObject; }
        }
        /// <summary>
        /// Whether the active tool view treats a tap as a tap on the tool's center
        /// </summary>
        public bool isTapOnCenterOfTool {
            get { return m_activeToolView.isTapCenter; }
            set { m_activeToolView.isTapCenter = value; }
        }
        /// <summary>
        /// Name for bundle with prefab. Depends on device type to get right asset bundle
        /// </summary>
        public static string BundleId
        {
            get
            {
                return QualityManager.GetDeviceType() == HandheldType.TABLET ? BUNDLE_ID_TABLET : BUNDLE_ID_PHONE;
            }
        }

        /// <summary>
        /// Name of prefab with tool box. Depends on device type to get right prefab
        /// </summary>
        public static string PrefabName
        {
            get
            {
                return QualityManager.GetDeviceType() == HandheldType.TABLET ? PREFAB_NAME_TABLET : PREFAB_NAME_PHONE;
            }
        }

        /// <summary>
        /// Name for instance of tool box game object. Depends on device type
        /// </summary>
        public static string ContainerName
        {
            get
            {
                return QualityManager.GetDeviceType() == HandheldType.TABLET ? CONTAINER_NAME_TABLET : CONTAINER_NAME_PHONE;
            }
        }

        /// <summary>
        /// Creates an instance of toolbox from prefab
        /// </summary>
        /// <param name="parent">Toolbox intance's parent</param>
        /// <returns>Tool box instance</returns>
        public static ArtToolBox Create(Transform parent)
        {
            // This line tests for PHONE while the name getters test for TABLET, and both agree for
            // those two device types.
            string shapeFrameName = QualityManager.GetDeviceType() == HandheldType.PHONE ? ASSET_SHAPE_FRAME_PHONE : ASSET_SHAPE_FRAME_TABLET;
            GameObject prefab = Resources.Load<GameObject>(PrefabName);
            // Kept in a static field so ShapeFrameObject can return it. A null result from
            // Resources.Load is stored as is.
            m_shapeFrameObject = Resources.Load<GameObject>(shapeFrameName);

            GameObject toolBoxObj = Object.Instantiate(prefab);
            // Passing false keeps the prefab's local layout relative to the new parent instead of
            // preserving its world position.
            toolBoxObj.transform.SetParent(parent, false);
            // The rename lets Find locate the toolbox with GameObject.Find(ContainerName).
            toolBoxObj.name = ContainerName;

            ArtToolBox toolBox = toolBoxObj.GetComponent<ArtToolBox>();

            // m_cachedInstance is set in Start, not here, so until then Find locates this object
            // by name.
            return toolBox;
        }
        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <returns>The width.</returns>
        public static float GetWidth()
        {
            // Returns a fixed per-device constant rather than measuring, unlike the width
            // property, which reads the live RectTransform.
            return QualityManager.GetDeviceType() == HandheldType.PHONE ? WIDTH_PHONE : WIDTH_TABLET;
        }
        /// <summary>
        /// Returns an instance of toolbox was created before 
        /// </summary>
        /// <returns>Tool box instance</returns>
        public static ArtToolBox Find()
        {
            if (m_cachedInstance != null)
            {
                return m_cachedInstance;
            }

            // GameObject.Find only returns active objects, so an inactive toolbox that is not
            // cached yields null.
            GameObject containerObject = GameObject.Find(ContainerName);
            ArtToolBox toolBox = null;

            if (containerObject != null)
            {
                toolBox = containerObject.GetComponent<ArtToolBox>();
            }

            return toolBox;
        }

        /// <summary>
        /// Uses Dictionary.Add, so a second call on the same instance throws on the duplicate keys.
        /// It must run before the first SelectDrawingModeContainerOC, because InitToolContainerList
        /// reads all four entries with the indexer.
        /// </summary>
        public void InitToolModes(bool isDrawingToolExists, bool isTextExists, bool isLinesExists, bool isShapeExists)
        {
            m_listAvailableToolMode.Add(ToolContainerState.DRAW_TOOL, isDrawingToolExists);
            m_listAvailableToolMode.Add(ToolContainerState.TEXT_TOOL, isTextExists);
            m_listAvailableToolMode.Add(ToolContainerState.LINE_TOOL, isLinesExists);
            m_listAvailableToolMode.Add(ToolContainerState.SHAPE_TOOL, isShapeExists);
        }

        /// <summary>
        /// Hides both container arrows and turns off swiping on the tool navigation list, or
        /// restores them.
        /// </summary>
        public void EnableToolNavigation(bool isActive)
        {
            m_toolSetPanel.leftArrowToolNavigation.SetActive(isActive);
            m_toolSetPanel.rightArrowToolNavigation.SetActive(isActive);
            m_toolSetPanel.toolNavigationList.availableSwipe = isActive;
        }

        /// <summary>
        /// Init toolbox with valid color
        /// </summary>
        /// <param name="color">Init color</param>
        public void Initialize(Color color = default(Color))
        {
            // The DRAW_TOOL entry always exists because Awake creates it. If masked filling is
            // allowed for drawing, the EXTRA_DRAW_TOOL container is requested, matching how
            // SelectToolContainer(DrawingMode) routes masked filling.
            List<DrawingModeState> listDrawingMode = m_ToolContainerDrawingModeDict[ToolContainerState.DRAW_TOOL];
            if (listDrawingMode.Contains(DrawingModeState.MASKED_FILLING))
            {
                Facade.instance.Run(new SelectDrawingModeContainerIC((int)ToolContainerState.EXTRA_DRAW_TOOL));
            }
            else
            {
                Facade.instance.Run(new SelectDrawingModeContainerIC((int)ToolContainerState.DRAW_TOOL));
            }
            // default(Color) is transparent black (0,0,0,0), so that exact value, whether passed
            // or omitted, is replaced by ColorPicker.DEFAULT_COLOR.
            if (color == default(Color))
                color = ColorPicker.DEFAULT_COLOR;

            m_colorPickerPanel.InitCurrentColor(color);

            // Moves the palette selector and recolors the three mode animations before the
            // commands run, so the toolset already shows the start color.
            m_toolSetPanel.HighlightColor(color);
            m_toolSetPanel.animFreeColoring.SetColor(color);
            m_toolSetPanel.animMaskedColoring.SetColor(color);
            m_toolSetPanel.animColorFilling.SetColor(color);

            // (int)DRAW_TOOL is 0, so this selects tool id 0.
            Facade.instance.Run(new SelectToolIC((int)ToolContainerState.DRAW_TOOL));
            Facade.instance.Run(new SelectColorIC(0, color));
            // Started last and answered asynchronously; until a reply arrives, PlayVO only logs
            // errors.
            GetSoundAssets();
        }

        /// <summary>
        /// Destroys instance of tool box and clears cached objects
        /// </summary>
        public void OnDestroy()
        {
            // Also clears the static shape frame and the cached instance, which are shared, so
            // destroying any toolbox resets them.
            m_soundMap = null;
            m_voiceovers = null;
            UnityAudioPlayerController.instance.ReleaseByTag(ART_TOOLBOX_SOUND_TAG);
            m_shapeFrameObject = null;
            m_cachedInstance = null;
        }

        /// <summary>
        /// Decimal value to color
        /// </summary>
        /// <param name="value">Decimal color value</param>
        /// <returns>Converted color</returns>
        public Color DecimalToColor(int value)
        {
            // Reads the low three bytes as RGB and ignores the top byte, giving alpha 1. Example:
            // 0x3366CC gives B=204, G=102, R=51, so the color is (0.2, 0.4, 0.8).
            float B = (value & 0x000000FF);
            float G = (value & 0x0000FF00) >> 8;
            float R = (value & 0x00FF0000) >> 16;
            return new Color(R / 255, G / 255, B / 255);
        }
        /// <summary>
        /// Allow only the set drawing modes for draw tool
        /// 
        /// </summary>
        /// <param name="isMaskedFilling"></param>
        /// <param name="isNormal"></param>
        /// <param name="isMaskedDrawing"></param>
        public void SetDrawingModeForDrawTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
        {
            // Replaces the draw tool's mode list, then applies its first mode in a coroutine,
            // because InitDrawingMode has to wait until listToolContainer exists.
            RestrictDrawingMode(ToolContainerState.DRAW_TOOL,isMaskedFilling, isNormal, isMaskedDrawing);
            StartCoroutine(InitDrawingMode(ToolContainerState.DRAW_TOOL));
        }
        /// <summary>
        /// Allow only the set drawing modes for text tool
        /// </summary>
        /// <param name="isMaskedFilling"></param>
        /// <param name="isNormal"></param>
        /// <param name="isMaskedDrawing"></param>
        public void SetDrawingModeForTextTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
        {
            // Same pattern as SetDrawingModeForDrawTool, for the text container's list.
            RestrictDrawingMode(ToolContainerState.TEXT_TOOL,isMaskedFilling, isNormal, isMaskedDrawing);
            StartCoroutine(InitDrawingMode(ToolContainerState.TEXT_TOOL));
        }

        /// <summary>
        /// Allow only the set drawing modes for line tool
        /// </summary>
        /// <param name="isMaskedFilling"></param>
        /// <param name="isNormal"></param>
        /// <param name="isMaskedDrawing"></param>
        public void SetDrawingModeForLineTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
        {
            RestrictDrawingMode(ToolContainerState.LINE_TOOL,isMaskedFilling, isNormal, isMaskedDrawing);
            StartCoroutine(InitDrawingMode(ToolContainerState.LINE_TOOL));
        }

        /// <summary>
        /// Allow only the set drawing modes for shape tool
        /// </summary>
        /// <param name="isMaskedFilling"></param>
        /// <param name="isNormal"></param>
        /// <param name="isMaskedDrawing"></param>
        public void SetDrawingModeForShapeTool(bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
        {
            RestrictDrawingMode(ToolContainerState.SHAPE_TOOL,isMaskedFilling, isNormal, isMaskedDrawing);
            StartCoroutine(InitDrawingMode(ToolContainerState.SHAPE_TOOL));
        }
        /// <summary>
        /// Sets whether the text mode button changes its color when text mode is toggled
        /// </summary>
        /// <param name="canTextModeChangeColor"></param>
        public void CanTextModeChangeColor(bool canTextModeChangeColor)
        {
            // When color changes are allowed the image resets to the inactive color. When they are
            // not, it is painted in the active color and stays so, because the text-mode toggles
            // only recolor when changes are allowed.
            m_canTextModeChangeColor = canTextModeChangeColor;
            if (m_canTextModeChangeColor)
            {
                m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
            }
            else
            {
                m_toolSetPanel.TextModeImage.color = m_activeColorDrawingMode;
            }
        }

        /// <summary>
        /// Is is only for text mode, if the Text mode is active, the colors in drawing mode can change
        /// 
        /// </summary>
        /// <param name="isActive"></param>
        public void ActiveTextMode(bool isActive)
        {
            m_selectedTextModeState = isActive;
            // Active color only when the state is on and color changes are allowed. Otherwise the
            // image gets the inactive color, including when changes are not allowed.
            if (m_selectedTextModeState && m_canTextModeChangeColor)
            {
                m_toolSetPanel.TextModeImage.color = m_activeColorDrawingMode;
            }
            else
            {
                m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
            }
        }
        /// <summary>
        /// Deletes shape frame and set DrawingController enambled for shape tool changes (used for stamp tool)
        /// </summary>
        public void DeleteShapeFrameAndActiveSurface()
        {
            // m_drawingSurface is assigned in the private Initialize called from Start, so this
            // method needs Start to have run. The surface is unblocked even when there is no frame
            // to delete.
            m_drawingSurface.isBlocked = false;
            var shapeFrame = ShapeFrame.Find();
            if(shapeFrame != null)
            {
                shapeFrame.Delete();
            }
        }
        /// <summary>
        /// Handles SelectToolContainerOC by setting new tool container id
        /// </summary>
        /// <param name="command">Changed command context</param>
        /// <returns>Timing for another command in list of delayed calls</returns>
        public virtual float HandleOC(SelectToolContainerOC command)
        {
            // Only records the id. The icon, the event and the surface state follow when the
            // matching SelectDrawingModeContainerOC is handled.
            m_currentToolContainer = command.selectedToolContainer.id;
            return 0f;
        }

        /// <summary>
        /// Handle SelectDrawingModeContainerOC and Updates the toolbox according to new command current job
        /// </summary>
        /// <param name="command">Changed command context</param>
        /// <returns>Timing for another command in list of delayed calls</returns>
        public virtual float HandleOC(SelectDrawingModeContainerOC command)
        {
            // Builds listToolContainer and selects its lowest container on the first call only;
            // later calls leave the list as it is.
            InitToolContainerList(command.toolContainerIds);
            // By default the lowest tool id of the new container is selected. The current tool is
            // kept instead when the container id equals the last announced one, or when the
            // navigation list already shows the current container.
            int selectIndex = command.selectedToolContainer.GetMinId();
            if (command.selectedToolContainer.id == (int)m_currentChooseToolContainerState || m_toolSetPanel.toolNavigationList.itemSelectedIndex == m_currentToolContainer) {
                selectIndex = m_currentSelectTool;
            }
            Facade.instance.Run(new SelectToolIC(selectIndex));
            // Snaps the navigation list back to the confirmed container, undoing any swipe
            // position that did not lead to a change.
            m_toolSetPanel.toolNavigationList.itemSelectedIndex = m_currentToolContainer;
            // Runs only on a real change. Example: going from DRAW_TOOL (0) to SHAPE_TOOL (3)
            // raises ChooseToolContainer(SHAPE_TOOL) and blocks the surface, and going back to
            // DRAW_TOOL unblocks it and deletes any shape frame.
            if ((int)m_currentChooseToolContainerState != m_currentToolContainer)
            {
                m_currentChooseToolContainerState = (ToolContainerState)m_currentToolContainer;
                if (ChooseToolContainer != null)
                {
                    ChooseToolContainer(m_currentChooseToolContainerState);
                }
                if (m_currentChooseToolContainerState == ToolContainerState.SHAPE_TOOL)
                {
                    m_drawingSurface.isBlocked = true;
                }
                else
                {
                    DeleteShapeFrameAndActiveSurface();
                }
            }
            // Hides the no-coloring indicator, which SelectToolContainer(int) shows for a
            // container with an empty mode list.
            if (m_ToolContainerDrawingModeDict[(ToolContainerState)m_currentToolContainer].Count > 0)
            {
                m_toolSetPanel.noColoringMode.SetActive(false);
            }
            // Releases the tool navigation blocker that SelectToolContainer(DrawingMode) and the
            // swipe handlers turn on.
            m_toolSetPanel.toolNavigationBlocker.SetActive(false);
            return 0f;
        }
        /// <summary>
        /// Handles SelectToolOC by highlighting the tool in the current panel and setting new tool id when it differs from the old one
        /// </summary>
        /// <param name="command">Changed command context</param>
        /// <returns>Timing for another command in list of delayed calls</returns>
        public virtual float HandleOC(SelectToolOC command)
        {
            // Only the panel of the current container highlights the tool; the text container has
            // no tool panel. The panel base's UpdateTool ignores ids at or beyond its tool list
            // count.
            switch (m_currentToolContainer)
            {
                case (int)ToolContainerState.DRAW_TOOL:
                    m_toolBoxPanel.UpdateTool(command.activeTool.id);
                    break;
                case (int)ToolContainerState.TEXT_TOOL:
                    break;
                case (int)ToolContainerState.LINE_TOOL:
                    m_toolLinePanel.UpdateTool(command.activeTool.id);
                    break;
                case (int)ToolContainerState.SHAPE_TOOL:
                    m_toolShapePanel.UpdateTool(command.activeTool.id);
                    break;
            }
            // ChooseTool fires only on a change, so selecting the same id again raises nothing.
            if (m_currentSelectTool != command.activeTool.id)
            {
                m_currentSelectTool = command.activeTool.id;
                if (ChooseTool != null)
                {
                    ChooseTool(m_currentSelectTool);
                }
            }
            return 0f;
        }

        /// <summary>
        /// Handles SwapHandOC by setting animation of list of color picks icon
        /// </summary>
        /// <param name="command">Changed command context</param>
        /// <returns>Timing for another command in list of delayed calls</returns>
        public virtual float HandleOC(SwapHandOC command)
        {
            // Both hand keys are present whenever the flag is true, because AddVoiceover already
            // indexed them before it was set. Unlike the voice-over configs, this config gets no
            // m_tag.
            if (isSoundInitialized)
            {
                var soundConfig = new SoundConfigParamObject();
                soundConfig.m_pathToClip = ActivityControllerBase.contentUrl + m_soundMap[command.isLeftHand ? "lefthanded" : "righthanded"];
                soundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                UnityAudioPlayerController.instance.PlaySound(soundConfig, null, null);
            }
            // Right hand is item 0 with the icon unrotated; left hand is item 1 with the icon
            // mirrored by a 180 degree turn about Y.
            if (!command.isLeftHand)
            {
                m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex = 0;
                m_toolSetPanel.toolContainerIcon.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
            else
            {
                m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex = 1;
                m_toolSetPanel.toolContainerIcon.localEulerAngles = new Vector3(0f, 180f, 0f);
            }
            if (ChooseHand != null)
            {
                ChooseHand(command.isLeftHand);
            }
            return 0f;
        }

        /// <summary>
        /// Handle SelectDrawingModeOC and set drawing mode  
        /// </summary>
        /// <param name="command">Changed command context</param>
        /// <returns>Timing for another command in list of delayed calls</returns>
        public virtual float HandleOC(SelectDrawingModeOC command)
        {
           
            // A DrawingMode outside the three handled cases maps to index 0, MASKED_FILLING.
            int indexItem = GetIndexOfDrawingMode(command.drawingMode);
            DrawingMode mode = command.drawingMode;
           
            m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = indexItem;
            m_currentColorMode = indexItem;
            // Requests the matching container again: masked filling goes to EXTRA_DRAW_TOOL and
            // other modes to the current container. This also turns on the tool navigation blocker
            // until that command's OC releases it.
            SelectToolContainer(mode);
            // Releases the mode blocker set by SwitchDrawingMode or the mode swipe handlers.
            m_toolSetPanel.coloringModeBlocker.SetActive(false);
            // Animations and ChooseDrawingMode run only on a change, and the NONE start value
            // makes the first call count as one.
            if ((int)m_currentChooseDrawingModeState != indexItem)
            {
               
                m_currentChooseDrawingModeState = (DrawingModeState)indexItem;
                PlayDrawingModeAnimations();
                if (ChooseDrawingMode != null)
                {
                    ChooseDrawingMode(m_currentChooseDrawingModeState);
                }
            }
            return 0f;
        }

        /// <summary>
        /// Handle SelectColorOC and set color
        /// </summary>
        /// <param name="command">Changed command context</param>
        /// <returns>Timing for another command in list of delayed calls</returns>
        public virtual float HandleOC(SelectColorOC command)
        {
            // UpdateShapeColor re-highlights the shape of the shape panel's current tool. The tool
            // and line panels snap the color to a palette index through ToolBoxHelper, and an
            // unknown color becomes index 0.
            m_toolShapePanel.UpdateShapeColor();
            m_toolBoxPanel.UpdateColor(command.newColor);
            m_toolLinePanel.UpdateColor(command.newColor);

            if (ChooseColor != null)
            {
                ChooseColor(command.newColor);
            }
            return 0f;
        }

        /// <summary>
        /// Called on Unitys side when game object activates in scene. Allows all drawing modes for every tool container and caches the active tool view
        /// </summary>
        private void Awake()
        {
            // Gives every real container all three modes, so the dictionary has entries before any
            // SetDrawingModeFor call, Initialize or SelectToolContainer(int) reads it.
            RestrictDrawingMode(ToolContainerState.DRAW_TOOL, true, true,true);
            RestrictDrawingMode(ToolContainerState.TEXT_TOOL, true, true, true);
            RestrictDrawingMode(ToolContainerState.LINE_TOOL, true, true, true);
            RestrictDrawingMode(ToolContainerState.SHAPE_TOOL, true, true, true);
            // Cached for isTapOnCenterOfTool. It is null if no child has an ActiveToolView, and
            // the property then throws.
            m_activeToolView = GetComponentInChildren<ActiveToolView>();
        }

        /// <summary>
        /// Called on Unitys side when toolbox enabled by script. Cached instance is set of initialization done
        /// </summary>
        private void Start()
        {
            // Wires listeners on the serialized panels. The public Initialize(Color), which sends
            // the first commands and requests sounds, is a separate call.
            Initialize(m_toolSetPanel, m_toolBoxPanel, m_colorPickerPanel, m_toolShapePanel, m_toolLinePanel);
            // Cached only after the wiring, so Find called before Start falls back to the name
            // search.
            m_cachedInstance = this;
        }

        /// <summary>
        /// Initialize with exported panels
        /// </summary>
        /// <param name="toolSet">Exported toolsetPanel component</param>
        /// <param name="toolPanel">Exported toolBoxPanel component</param>
        /// <param name="colorPicker">Exported colorPickerPanel component</param>
        /// <param name="shapePanel">Exported shapePanel component</param>
        /// <param name="linePanel">Exported linePanel component</param>
        private void Initialize(ToolSet toolSet, ToolPanel toolPanel, ColorPicker colorPicker, ShapePanel shapePanel, LinePanel linePanel)
        {
            m_toolSetPanel = toolSet;
            // The tool navigation list's cooldown between switches is set to 1.
            m_toolSetPanel.toolNavigationList.switchCooldown = 1;
            m_toolSetPanel.toolNavigationList.onSelect.AddListener(DrawToolTap);
            m_toolSetPanel.toolNavigationList.onPrevious.AddListener(DrawToolSwitchLeft);
            m_toolSetPanel.toolNavigationList.onNext.AddListener(DrawToolSwitchRight);
            m_toolSetPanel.colorModeNavigationList.onPrevious.AddListener(DrawModeSwitchLeft);
            m_toolSetPanel.colorModeNavigationList.onNext.AddListener(DrawModeSwitchRight);
            m_toolSetPanel.colorModeNavigationList.onSelect.AddListener(DrawModeTap);
            // Both swipe directions on the hand selector go to SwapHand, which reads the index the
            // list has already moved to. A tap goes to TapSwapHand.
            toolPanel.ColorModeNavigationList.onPrevious.AddListener(SwapHand);
            toolPanel.ColorModeNavigationList.onNext.AddListener(SwapHand);
            toolPanel.ColorModeNavigationList.onSelect.AddListener(TapSwapHand);
            m_toolBoxPanel = toolPanel;
            m_toolBoxPanel.currentToolId = 0;
            m_colorPickerPanel = colorPicker;
            m_toolShapePanel = shapePanel;
            m_toolLinePanel = linePanel;
            m_colorPickerPanel.Open += OpenColorPickerPanel;
            m_toolSetPanel.clearButton.onClick.AddListener(ClearDoodle);
            m_toolSetPanel.undoButton.onClick.AddListener(UndoAction);
            m_toolSetPanel.doneButton.onClick.AddListener(DoneButton);
            m_toolLinePanel.OpenPanelAction += OpenPanelAction;
            m_toolLinePanel.ClosePanelAction += ClosePanelAction;
            m_toolBoxPanel.OpenPanelAction += OpenPanelAction;
            m_toolBoxPanel.ClosePanelAction += ClosePanelAction;
            m_toolShapePanel.OpenPanelAction += OpenPanelAction;
            m_toolShapePanel.ClosePanelAction += ClosePanelAction;
            // Picking a color updates the line panel, the tool panel and the mode animations at
            // once, without waiting for a SelectColorOC.
            m_colorPickerPanel.PickColor += m_toolLinePanel.UpdateColor;
            m_colorPickerPanel.PickColor += m_toolBoxPanel.UpdateColor;
            m_colorPickerPanel.PickColor += ShowColoringModeAnimation;
            // Keeps the enabled DrawingController, or the last enabled one if several are found,
            // and destroys disabled ones. Destroy here removes only the component, not its
            // GameObject.
            var controllers = Object.FindObjectsOfType<DrawingController>();
            foreach (var gm in controllers)
            {
                if (gm.enabled)
                {
                    m_drawingSurface = gm;
                }
                else
                {
                    Destroy(gm);
                }
            }

            m_selectedTextModeState = false;
            m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
        }



        /// <summary>
        /// Recolors all three mode animations with the picked color and replays the animation for
        /// the current mode.
        /// </summary>
        private void ShowColoringModeAnimation(Color pickedColor)
        {
            m_toolSetPanel.animFreeColoring.SetColor(pickedColor);
            m_toolSetPanel.animMaskedColoring.SetColor(pickedColor);
            m_toolSetPanel.animColorFilling.SetColor(pickedColor);
            PlayDrawingModeAnimations();
        }
        /// <summary>
        /// Hide frame of selected tool container in toolset
        /// </summary>
        private void ClosePanelAction()
        {
            m_toolSetPanel.frameSelectedToolContainer.SetActive(false);
        }
        /// <summary>
        /// Open frame of selected tool containerin toolset
        /// </summary>
        private void OpenPanelAction()
        {
            m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
        }

        /// <summary>
        /// Play animations that corresponds to actual drawing mode
        /// </summary>
        private void PlayDrawingModeAnimations()
        {
            // Stops the free, masked, pencil and bucket animations first so only the pair for the
            // current mode plays. NONE starts nothing.
            m_toolSetPanel.animFreeColoring.StopAnimation();
            m_toolSetPanel.animPencilFreeColoring.StopAnimation();
            m_toolSetPanel.animMaskedColoring.StopAnimation();
            m_toolSetPanel.animPencilMaskedColoring.StopAnimation();
            m_toolSetPanel.animBucketRotating.StopAnimation();
            if(m_currentChooseDrawingModeState == DrawingModeState.MASKED_FILLING)
            {
                m_toolSetPanel.animColorFilling.AnimatetCanvasRenderer();
                m_toolSetPanel.animBucketRotating.RotateBucket();
            }
            else if(m_currentChooseDrawingModeState == DrawingModeState.NORMAL)
            {
                m_toolSetPanel.animFreeColoring.AnimatetCanvasRenderer();
                m_toolSetPanel.animPencilFreeColoring.MovePencil();
            }
            else if(m_currentChooseDrawingModeState == DrawingModeState.MASKED_DRAWING)
            {
                m_toolSetPanel.animMaskedColoring.AnimatetCanvasRenderer();
                m_toolSetPanel.animPencilMaskedColoring.MovePencil();
            }

        }
        /// <summary>
        /// Display the first element in the drawing mode list
        /// </summary>
        /// <param name="toolContainer"></param>
        /// <returns></returns>
        private IEnumerator InitDrawingMode(ToolContainerState toolContainer)
        {
            // Polls once per frame until the first SelectDrawingModeContainerOC has built
            // listToolContainer. Only the lowest reachable container then applies its first
            // allowed mode, or re-sends the current mode when its list is empty. Example: with
            // draw and line reachable, SetDrawingModeForLineTool changes the list but sends
            // nothing.
            while (listToolContainer.Count == 0)
            {
                yield return new WaitForEndOfFrame();
            }
            if (toolContainer == listToolContainer[0])
            {
                if(m_ToolContainerDrawingModeDict[toolContainer].Count > 0)
                {
                    SwitchDrawingMode(m_ToolContainerDrawingModeDict[toolContainer][0]);
                }
                else
                {
                    SwitchDrawingMode(m_currentChooseDrawingModeState);
                }
            }
        }

        /// <summary>
        /// Switches drawing modes through rules and block ui until new colors are initialized
        /// </summary>
        /// <param name="drawingModeState"></param>
        private void SwitchDrawingMode(DrawingModeState drawingModeState)
        {
            // Blocks the mode icon and snaps it back to the confirmed index;
            // HandleOC(SelectDrawingModeOC) lifts the blocker. Passing NONE (3) falls through
            // GetDrawingMode's default to NORMAL.
            m_toolSetPanel.coloringModeBlocker.SetActive(true);
            int indexItem = (int)drawingModeState;
            m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = m_currentColorMode;
            DrawingMode mode = GetDrawingMode(indexItem);
            SelectDrawingMode(mode);
        }

        /// <summary>
        /// Sets the list of drawing modes allowed for the given tool container
        /// </summary>
        /// <param name="toolContainer"></param>
        /// <param name="isMaskedFilling"></param>
        /// <param name="isNormal"></param>
        /// <param name="isMaskedDrawing"></param>
        private void RestrictDrawingMode(ToolContainerState toolContainer, bool isMaskedFilling, bool isNormal, bool isMaskedDrawing)
        {
            // Builds the list in enum order and replaces any existing entry rather than merging.
            // All three false gives an empty list, which hides the mode arrows and shows the
            // no-coloring indicator in SelectToolContainer(int).
            List<DrawingModeState> newList = new List<DrawingModeState>();
            if (isMaskedFilling == true)
            {
                newList.Add(DrawingModeState.MASKED_FILLING);
            }
            if (isNormal == true)
            {
                newList.Add(DrawingModeState.NORMAL);
            }
            if (isMaskedDrawing == true)
            {
                newList.Add(DrawingModeState.MASKED_DRAWING);
            }
            if (!m_ToolContainerDrawingModeDict.ContainsKey(toolContainer))
            {
                m_ToolContainerDrawingModeDict.Add(toolContainer, newList);
            }
            else
            {
                m_ToolContainerDrawingModeDict[toolContainer] = newList;
            }
        }

        private void InitToolContainerList(List<int> listIds)
        {
            // Runs once, because later calls see a non-empty list. A container is kept only if the
            // command offers its id and InitToolModes enabled it. If none qualifies, the [0]
            // access throws ArgumentOutOfRangeException.
            if (listToolContainer.Count == 0)
            {
                if (listIds.Contains((int)ToolContainerState.DRAW_TOOL) && m_listAvailableToolMode[ToolContainerState.DRAW_TOOL] == true)
                {
                    listToolContainer.Add(ToolContainerState.DRAW_TOOL);
                }
                if (listIds.Contains((int)ToolContainerState.TEXT_TOOL) && m_listAvailableToolMode[ToolContainerState.TEXT_TOOL] == true)
                {
                    listToolContainer.Add(ToolContainerState.TEXT_TOOL);
                }
                if (listIds.Contains((int)ToolContainerState.LINE_TOOL) && m_listAvailableToolMode[ToolContainerState.LINE_TOOL] == true)
                {
                    listToolContainer.Add(ToolContainerState.LINE_TOOL);
                }
                if (listIds.Contains((int)ToolContainerState.SHAPE_TOOL) && m_listAvailableToolMode[ToolContainerState.SHAPE_TOOL] == true)
                {
                    listToolContainer.Add(ToolContainerState.SHAPE_TOOL);
                }
                // Sorting by enum value makes element 0 the lowest container, which
                // InitDrawingMode and the container navigation rely on.
                listToolContainer.Sort();
                int id = (int)listToolContainer[0];
              SelectToolContainer(id);
            }
        }

        /// <summary>
        /// Runs SwapHandIC command after swiping the hand selector
        /// </summary>
        private void SwapHand()
        {
            // Runs after the list has moved, so the new index decides: 0 means the right hand and
            // anything else the left hand, matching HandleOC(SwapHandOC).
            int indexItem = m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex;
            bool isLeftHand;
            if (indexItem == (int)ClickColorModeState.NONE)
            {
                isLeftHand = false;
            }
            else
            {
                isLeftHand = true;
            }
            Facade.instance.Run(new SwapHandIC(isLeftHand));
        }

        /// <summary>
        /// Runs SwapHandIC command after tapping the hand selector
        /// </summary>
        private void TapSwapHand()
        {
            // A tap does not move the list, so the shown index is inverted: showing 0 (right) asks
            // for the left hand, and anything else asks for the right hand.
            int indexItem = m_toolBoxPanel.ColorModeNavigationList.itemSelectedIndex;
            bool isLeftHand;
            if (indexItem == (int)ClickColorModeState.NONE) {
                isLeftHand = true;
            } else {
                isLeftHand = false;
            }
            Facade.instance.Run(new SwapHandIC(isLeftHand));
        }

        /// <summary>
        /// Handler for undo action
        /// </summary>
        private void UndoAction()
        {
            // The voice-over, the shape-frame deletion and the button animation run before the
            // blocked check, so they happen even while the shape container blocks the surface.
            // UndoIC and ButtonUndo run only on an unblocked surface.
            Find().PlayVO("undo");
            DeleteShapeFrame();
            m_toolSetPanel.animUndoButton.StopAnimation();
            m_toolSetPanel.animUndoButton.AnimatetCanvasRenderer();
            if (m_drawingSurface.isBlocked)
            {
                return;
            }
            Facade.instance.Run(new UndoIC());
            m_toolSetPanel.animUndoButton.StopAnimation();
            m_toolSetPanel.animUndoButton.AnimatetCanvasRenderer();
            
            if (ButtonUndo != null)
            {
                ButtonUndo();
            }
        }

        /// <summary>
        /// Handler for clear action
        /// </summary>
        private void ClearDoodle()
        {
            // Unlike UndoAction, the shape frame is deleted only after the blocked check, so a
            // blocked surface keeps its frame. ClearLayerIC receives -1 as given.
            Find().PlayVO("clear");
            m_toolSetPanel.animClearButton.StopAnimation();
            m_toolSetPanel.animClearButton.RotateBinLid();
            if (m_drawingSurface.isBlocked)
            {
                return;
            }
            DeleteShapeFrame();
            Facade.instance.Run(new ClearLayerIC(-1));
            m_toolSetPanel.animClearButton.StopAnimation();
            m_toolSetPanel.animClearButton.RotateBinLid();
            
            if (ButtonClear != null)
            {
                ButtonClear();
            }
        }

        /// <summary>
        /// Handler for done button
        /// </summary>
        private void DoneButton()
        {
            // Runs with no blocked check. After EndActivityIC and ButtonDone, it turns off the
            // done button so a repeated press does nothing until doneButtonEnable is set again.
            Find().PlayVO("done");
            DeleteShapeFrame();
            Facade.instance.Run(new EndActivityIC());
            if (ButtonDone != null)
            {
                ButtonDone();
            }
            doneButtonEnable = false;
        }
        
        /// <summary>
        /// Close all panels when color pick panel has been open
        /// </summary>
        private void OpenColorPickerPanel()
        {
            // Opening the color picker closes the tool, shape and line panels so only one panel is
            // shown.
            m_toolBoxPanel.ClosePanel();
            m_toolShapePanel.ClosePanel();
            m_toolLinePanel.ClosePanel();
        }
        /// <summary>
        /// Deletes shape frame if shape tool has been open
        /// </summary>
        private void DeleteShapeFrame()
        {
            // Only acts when the shape container was the last one announced.
            if (m_currentChooseToolContainerState == ToolContainerState.SHAPE_TOOL)
            {
                var shapeFrame = ShapeFrame.Find();
                if(shapeFrame != null)
                {
                    shapeFrame.Delete();
                }
            }
        }

        /// <summary>
        /// Falls back to MASKED_FILLING (0) for any DrawingMode not listed.
        /// </summary>
        private int GetIndexOfDrawingMode(DrawingMode mode)
        {
            int indexDrawingMode = (int)DrawingModeState.MASKED_FILLING;
            switch (mode)
            {
                case DrawingMode.MASKED_FILLING:
                    indexDrawingMode = (int)DrawingModeState.MASKED_FILLING;
                    break;
                case DrawingMode.NORMAL:
                    indexDrawingMode = (int)DrawingModeState.NORMAL;
                    break;
                case DrawingMode.MASKED_DRAWING:
                    indexDrawingMode = (int)DrawingModeState.MASKED_DRAWING;
                    break;
                default:
                    break;
            }
            return indexDrawingMode;
        }

        /// <summary>
        /// Falls back to NORMAL for an index outside 0 to 2, including NONE (3).
        /// </summary>
        private DrawingMode GetDrawingMode(int indexItem)
        {
            DrawingMode mode = DrawingMode.NORMAL;
            switch (indexItem)
            {
                case (int)DrawingModeState.MASKED_FILLING:
                    mode = DrawingMode.MASKED_FILLING;
                    break;
                case (int)DrawingModeState.NORMAL:
                    mode = DrawingMode.NORMAL;
                    break;
                case (int)DrawingModeState.MASKED_DRAWING:
                    mode = DrawingMode.MASKED_DRAWING;
                    break;
                default:
                    break;
            }
            return mode;
        }

        /// <summary>
        /// Switch drawing mode, update color panel icon, play animation for switch. 
        /// When the current drawing mode is the last one in the the toolcontainer,
        /// the next mode is the first element in the toolcontainerlist.
        /// </summary>
        private void DrawModeSwitchLeft()
        {
            // The list has already moved to its neighbour index. That index is resolved past
            // disallowed modes, the icon snaps back to the confirmed mode, and the result is sent
            // as a command, so the icon only moves when HandleOC(SelectDrawingModeOC) answers.
            m_toolSetPanel.coloringModeBlocker.SetActive(true);
            int indexItem = getIndexForSwitchingDrawingMode((ToolContainerState)m_currentToolContainer, m_toolSetPanel.colorModeNavigationList.itemSelectedIndex, false);
            m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = m_currentColorMode;
            DrawingMode mode = GetDrawingMode(indexItem);
            SelectDrawingMode(mode);
            PlayDrawingModeSound(mode);
        }

        /// <summary>
        /// Switch drawing mode, update color panel icon, play animation for switch.
        /// When the current drawing mode is the last one in the the toolcontainer,
        /// the next mode is the first element in the toolcontainerlist.
        /// </summary>
        private void DrawModeSwitchRight()
        {
            m_toolSetPanel.coloringModeBlocker.SetActive(true);
            // Mirror of DrawModeSwitchLeft with the right-step search.
            int indexItem = getIndexForSwitchingDrawingMode((ToolContainerState)m_currentToolContainer, m_toolSetPanel.colorModeNavigationList.itemSelectedIndex, true);
            m_toolSetPanel.colorModeNavigationList.itemSelectedIndex = m_currentColorMode;
            DrawingMode mode = GetDrawingMode(indexItem);
            SelectDrawingMode(mode);
            PlayDrawingModeSound(mode);
        }

        /// <summary>
        /// returns the index of the next drawingmode
        /// </summary>
        /// <param name="toolContainer"></param>
        /// <param name="currentIndex"></param>
        /// <param name="isRightClick"></param>
        /// <returns></returns>
        private int getIndexForSwitchingDrawingMode(ToolContainerState toolContainer, int currentIndex, bool isRightClick)
        {
            // An allowed index is returned as is, and an empty mode list returns it unchanged.
            // Example: with MASKED_FILLING and MASKED_DRAWING (0, 2) allowed, a right swipe from 0
            // lands on 1, which is not allowed, so 2 is returned. A left swipe from 2 lands on 1
            // and returns 0.
            int indexItem = currentIndex;
            if (m_ToolContainerDrawingModeDict.ContainsKey(toolContainer))
            {
                if (!m_ToolContainerDrawingModeDict[toolContainer].Contains((DrawingModeState)currentIndex))
                {
                    bool isInList = false;
                    // Right step: takes the first allowed mode above the index. If there is none,
                    // it wraps to the lowest allowed mode.
                    if (isRightClick == true)
                    {
                        foreach (DrawingModeState element in m_ToolContainerDrawingModeDict[toolContainer])
                        {
                            if ((int)element > indexItem)
                            {
                                indexItem = (int)element;
                                isInList = true;
                                break;
                            }
                        }
                        if (isInList == false)
                        {
                            foreach (DrawingModeState element in m_ToolContainerDrawingModeDict[toolContainer])
                            {
                                if ((int)element <= indexItem)
                                {
                                    indexItem = (int)element;
                                    isInList = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Left step: scans from the end for the first allowed mode below the
                        // index.
                        for(int i = (m_ToolContainerDrawingModeDict[toolContainer].Count -1); i >= 0; i--)
                        {
                            DrawingModeState element = m_ToolContainerDrawingModeDict[toolContainer][i];
                            if ((int)element < indexItem)
                            {
                                indexItem = (int)element;
                                isInList = true;
                                break;
                            }
                        }
                        if(isInList == false)
                        {
                            for (int i = (m_ToolContainerDrawingModeDict[toolContainer].Count - 1); i >= 0; i++)
                            {
                                DrawingModeState element = m_ToolContainerDrawingModeDict[toolContainer][i];
                                if ((int)element >= indexItem)
                                {
                                    indexItem = (int)element;
                                    isInList = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return indexItem;
        }

        /// <summary>
        /// Same search as getIndexForSwitchingDrawingMode, over listToolContainer. Example: with
        /// DRAW_TOOL and SHAPE_TOOL (0, 3) reachable, a right swipe from 0 lands on 1 and returns
        /// 3. A left swipe from 3 lands on 2 and returns 0, and when nothing lies below the index
        /// the left step wraps to the highest container.
        /// </summary>
        private int getIndexForSwitchingToolgMode(int selectedIndex, bool isRightClick)
        {
            int indexItem = selectedIndex;
            if (!listToolContainer.Contains((ToolContainerState)indexItem))
            {
                bool isInList = false;
                if (isRightClick == true)
                {
                    foreach (ToolContainerState element in listToolContainer)
                    {
                        if ((int)element > indexItem)
                        {
                            indexItem = (int)element;
                            isInList = true;
                            break;
                        }
                    }
                    if (isInList == false)
                    {
                        foreach (ToolContainerState element in listToolContainer)
                        {
                            if ((int)element <= indexItem)
                            {
                                indexItem = (int)element;
                                isInList = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = (listToolContainer.Count - 1); i >= 0; i--)
                    {
                        ToolContainerState element = listToolContainer[i];
                        if ((int)element < indexItem)
                        {
                            indexItem = (int)element;
                            isInList = true;
                            break;
                        }
                    }
                    if (isInList == false)
                    {
                        for (int i = (listToolContainer.Count - 1); i >= 0; i--)
                        {
                            ToolContainerState element = listToolContainer[i];
                            if ((int)element >= indexItem)
                            {
                                indexItem = (int)element;
                                isInList = true;
                                break;
                            }
                        }
                    }
                }
            }
            return indexItem;
        }

        /// <summary>
        /// Tapping the drawing mode icon acts like pressing its next button
        /// </summary>
        private void DrawModeTap()
        {
            // A tap replays the next button's click, so it goes through DrawModeSwitchRight.
            m_toolSetPanel.colorModeNavigationList.nextButton.onClick.Invoke();
        }
        private void DrawToolTap()
        {
            // Treated as a right step but without the blocker. An index that is already reachable
            // comes back unchanged, so tapping the current container reopens its panel or toggles
            // text mode.
            DrawToolsSelected(true);
        }
        /// <summary>
        /// Switch toolcontainer items right, blocks ui until new items are set
        /// </summary>
        private void DrawToolSwitchRight()
        {
            // Blocks container swipes before the step; HandleOC(SelectDrawingModeContainerOC) is
            // where this class turns the blocker off.
            m_toolSetPanel.toolNavigationBlocker.SetActive(true);
            DrawToolsSelected(true);
        }

        /// <summary>
        /// Switch toolcontainer items left, blocks ui until new items are set
        /// </summary>
        private void DrawToolSwitchLeft()
        {
            m_toolSetPanel.toolNavigationBlocker.SetActive(true);
            DrawToolsSelected(false);
        }

        private void DrawToolsSelected(bool isRightClick)
        {
            
            // Resolves the target container and snaps the list back to the confirmed one. It then
            // closes the panels that don't belong to the target and the color picker, and only on
            // a real change clears tool frames and requests the new container. The panel switch
            // below uses indexItem, so the target panel opens before the change is confirmed.
            int indexItem = getIndexForSwitchingToolgMode(m_toolSetPanel.toolNavigationList.itemSelectedIndex, isRightClick);
            m_toolSetPanel.toolNavigationList.itemSelectedIndex = m_currentToolContainer;
            if ((m_toolBoxPanel.isOpen) && (indexItem != (int)ToolContainerState.DRAW_TOOL))
            {
                m_toolBoxPanel.ClosePanel();
            }
            if ((m_toolShapePanel.isOpen) && (indexItem != (int)ToolContainerState.SHAPE_TOOL))
            {
                m_toolShapePanel.ClosePanel();
            }
            if ((m_toolLinePanel.isOpen) && (indexItem != (int)ToolContainerState.LINE_TOOL))
            {
                m_toolLinePanel.ClosePanel();
            }
            if (m_colorPickerPanel.isOpen)
            {
                m_colorPickerPanel.OnCloseColorPickPanel();
            }
            if (indexItem != m_currentToolContainer)
            {
                m_toolBoxPanel.ClearSelectedToolFrame();
                m_toolLinePanel.ClearSelectedToolFrame();
                m_toolShapePanel.ClearSelectedToolFrame();
                SelectToolContainer(indexItem);
            }
            switch (indexItem)
            {
                case (int)ToolContainerState.DRAW_TOOL:
                    m_toolBoxPanel.OpenPanel();
                    m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
                    break;
                case (int)ToolContainerState.TEXT_TOOL:
                    m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
                    // The toggle runs only when m_currentToolContainer equals TEXT_TOOL at this
                    // point. Each toggle flips m_selectedTextModeState, recolors the image only if
                    // allowed, and raises SelectTextMode.
                    if (indexItem == m_currentToolContainer)
                    {
                        if (m_selectedTextModeState == false)
                        {
                            m_selectedTextModeState = true;
                            if (m_canTextModeChangeColor)
                            {
                                m_toolSetPanel.TextModeImage.color = m_activeColorDrawingMode;
                            }
                        }
                        else
                        {
                            m_selectedTextModeState = false;
                            if (m_canTextModeChangeColor)
                            {
                                m_toolSetPanel.TextModeImage.color = m_inactiveColorDrawingMode;
                            }
                        }
                        if (SelectTextMode != null)
                        {
                            SelectTextMode(m_selectedTextModeState);
                        }
                    }
                    break;
                case (int)ToolContainerState.LINE_TOOL:
                    m_toolLinePanel.OpenPanel();
                    m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
                    break;
                case (int)ToolContainerState.SHAPE_TOOL:
                    m_toolShapePanel.OpenPanel();
                    m_toolSetPanel.frameSelectedToolContainer.SetActive(true);
                    break;

            }
        }

        /// <summary>
        /// The three keys are among those registered in OnSoundAssetsReceived, so they exist
        /// whenever isSoundInitialized is true. A DrawingMode outside these cases leaves
        /// m_pathToClip at its default.
        /// </summary>
        private void PlayDrawingModeSound(DrawingMode drawingMode)
        {
            if (isSoundInitialized)
            {
                var soundConfig = new SoundConfigParamObject();
                switch (drawingMode)
                {
                    case DrawingMode.NORMAL:
                        soundConfig.m_pathToClip = ActivityControllerBase.contentUrl + m_soundMap["freecoloring"];
                        break;
                    case DrawingMode.MASKED_DRAWING:
                        soundConfig.m_pathToClip = ActivityControllerBase.contentUrl + m_soundMap["colorwithinthelines"];
                        break;
                    case DrawingMode.MASKED_FILLING:
                        soundConfig.m_pathToClip = ActivityControllerBase.contentUrl + m_soundMap["colorfill"];
                        break;
                }
                soundConfig.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                soundConfig.m_tag = ART_TOOLBOX_SOUND_TAG;
                UnityAudioPlayerController.instance.PlaySound(soundConfig, null, null);
            }
        }
        private void SelectDrawingMode(DrawingMode drawingMode)
        {
            Facade.instance.Run(new SelectDrawingModeIC(drawingMode, -1));
        }
        /// <summary>
        /// Runs SelectDrawingModeContainerIC for the given drawing mode and blocks tool navigation until it is handled
        /// </summary>
        /// <param name="drawingMode">Selected drawing mode</param>
        private void SelectToolContainer(DrawingMode drawingMode)
        {
            // Masked filling is routed to EXTRA_DRAW_TOOL and every other mode to the current
            // container. The tool navigation blocker stays on until that command's OC arrives.
            if (drawingMode == DrawingMode.MASKED_FILLING)
            {
                Facade.instance.Run(new SelectDrawingModeContainerIC((int)ToolContainerState.EXTRA_DRAW_TOOL));
            }
            else
            {
                Facade.instance.Run(new SelectDrawingModeContainerIC(m_currentToolContainer));
            }
            m_toolSetPanel.toolNavigationBlocker.SetActive(true);
        }

        private void SelectToolContainer(int toolContainerId)
        {
            // The mode arrows are hidden when the container allows at most one mode. A mode is
            // then sent again: the current mode if allowed, else the container's first allowed
            // mode, else the current mode with the no-coloring indicator shown. Example: with
            // NORMAL current and only MASKED_DRAWING allowed, MASKED_DRAWING is sent.
            Facade.instance.Run(new SelectToolContainerIC(toolContainerId));
            if(m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId].Count <= 1)
            {
                m_toolSetPanel.rightArrowDrawingMode.SetActive(false);
                m_toolSetPanel.leftArrowDrawingMode.SetActive(false);
            }
            else
            {
                m_toolSetPanel.rightArrowDrawingMode.SetActive(true);
                m_toolSetPanel.leftArrowDrawingMode.SetActive(true);
            }
            if (m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId].Contains(m_currentChooseDrawingModeState))
            {
                Facade.instance.Run(new SelectDrawingModeIC(GetDrawingMode((int)m_currentChooseDrawingModeState), -1));
            }
            else if(m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId].Count > 0)
            {
                int indexItem = (int)m_ToolContainerDrawingModeDict[(ToolContainerState)toolContainerId][0];
                Facade.instance.Run(new SelectDrawingModeIC(GetDrawingMode(indexItem), -1));
            }
            else
            {
                m_toolSetPanel.noColoringMode.SetActive(true);
                Facade.instance.Run(new SelectDrawingModeIC(GetDrawingMode((int)m_currentChooseDrawingModeState), -1));
            }
        }

        /// <summary>
        /// Request the sound assets from the webservice
        /// </summary>
        private void GetSoundAssets()
        {
            // The key is SOUND_ASSETS_KEY, an underscore and the ISO code of the user's language.
            // The same string is used to read the payload in OnSoundAssetsReceived.
            var assetKey = string.Format("{0}_{1}", SOUND_ASSETS_KEY, LanguageConverter.ToIsoCode(UserDataManager.instance.selectedUserLanguage));
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPathPayload>>(assetKey, OnSoundAssetsReceived, OnGetAssetsFailed);
        }

        /// <summary>
        /// Add a voice-over to the voiceovers dictionary
        /// </summary>
        /// <param name="key">Key of the sound in the sound map</param>
        private void AddVoiceover(string key)
        {
            // Dictionary.Add throws on a repeated key and m_soundMap[key] throws when the map
            // lacks the key. Each listed key must therefore be in the response, or
            // OnSoundAssetsReceived stops before isSoundInitialized is set.
            m_voiceovers.Add(key, new SoundConfigParamObject());
            m_voiceovers[key].m_pathToClip = ActivityControllerBase.contentUrl + m_soundMap[key];
            m_voiceovers[key].m_groupType = AudioGroupType.ROLLOVER_AUDIO;
            m_voiceovers[key].m_tag = ART_TOOLBOX_SOUND_TAG;
        }

        /// <summary>
        /// Empty maps keep PlayVO from meeting null, so it logs an error for every key instead, and
        /// the other sounds stay off.
        /// </summary>
        private void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for ArtToolBox");
            m_soundMap = new Dictionary<string, string>();
            m_voiceovers = new Dictionary<string, SoundConfigParamObject>();
            isSoundInitialized = false;
        }

        private void OnSoundAssetsReceived(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
        {
            // Takes this language's entry from the payload's assetInfo as the key-to-path map.
            m_soundMap = payload.m_payload.assetInfo["ArtToolBox_" + LanguageConverter.ToIsoCode(UserDataManager.instance.selectedUserLanguage)];
            m_voiceovers = new Dictionary<string, SoundConfigParamObject>();
            AddVoiceover("lefthanded");
            AddVoiceover("righthanded");
            AddVoiceover("freecoloring");
            AddVoiceover("colorwithinthelines");
            AddVoiceover("colorfill");
            AddVoiceover("blackandwhite");
            AddVoiceover("allcolors");
            AddVoiceover("done");
            AddVoiceover("clear");
            AddVoiceover("undo");
            AddVoiceover("brush");
            AddVoiceover("crayon");
            AddVoiceover("eraser");
            AddVoiceover("felttip");
            AddVoiceover("marker");
            AddVoiceover("pencil");
            AddVoiceover("red");
            AddVoiceover("orange");
            AddVoiceover("yellow");
            AddVoiceover("green");
            AddVoiceover("blue");
            AddVoiceover("purple");
            AddVoiceover("brown");
            AddVoiceover("beige");

            //preload all sound files
            foreach (var sound in m_soundMap)
            {
                // Preloads every path in the map, including entries that were not registered as
                // voice-overs.
                UnityAudioPlayerController.instance.PreloadSound(ActivityControllerBase.contentUrl + sound.Value, null);
            }

            // Set only after all voice-overs are registered and the preloads requested.
            isSoundInitialized = true;
        }

        public void PlayVO(string voKey)
        {
            Debug.Log("PlayVO: " + voKey);
            // m_voiceovers is null until a response or the failure handler arrives, so early calls
            // just log. The stored config is reused, and its path and unique id are rewritten from
            // the current contentUrl on every call.
            if (m_voiceovers != null && m_voiceovers.ContainsKey(voKey))
            {
                var config = m_voiceovers[voKey];
                config.m_pathToClip = ActivityControllerBase.contentUrl + m_soundMap[voKey];
                config.m_tag = ART_TOOLBOX_SOUND_TAG;
                config.m_uniqueId = ActivityControllerBase.contentUrl + m_soundMap[voKey];
                UnityAudioPlayerController.instance.PlaySound(config, null, null);
            }
            else
            {
                Debug.LogError("Can't play sound with key=" + voKey);
            }
        }
    }
}
