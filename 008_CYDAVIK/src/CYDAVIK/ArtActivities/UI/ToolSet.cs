/*
 * Holds the toolbox's icon column. It exposes its serialized navigation lists, buttons, blockers,
 * arrows, icons and animation players through read-only properties so ArtToolBox can drive them.
 * The one piece of behaviour is HighlightColor, which records the color, moves the selector under
 * the matching palette swatch and switches which swatch's RectMask2D is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;

using CYDAVIK.Art.V1.UI.PooledScrollRect;
using CYDAVIK.Art.V1.UI.Animation;
using UIs.PooledScrollRect;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Set of icons at the right side of toolbox for switching between panels, colors etc.
    /// </summary>
    public class ToolSet : MonoBehaviour
    {
        [SerializeField] private ToolNavigationList m_toolNavigationList;
        [SerializeField] private ColorModeNavigationList m_colorModeNavigationList;
        [SerializeField] private Button m_doneButton;
        [SerializeField] private Button m_clearButton;
        [SerializeField] private Button m_undoButton;
        [SerializeField] private GameObject m_frameSelectedToolContainer;
        /// <summary>
        /// Get color currently selected
        /// </summary>
        public Color currentColor
        {
            // Only HighlightColor writes it, and it stores the color even when no swatch matches.
            get { return m_currentColor; }
        }

        /// <summary>
        /// Currently selected toolset mode (first component on toolset icon at the right)
        /// </summary>
        public int indexItemToolGroup
        {
            // The navigation lists' selected indices double as ArtToolBox's ToolContainerState and
            // DrawingModeState values.
            get { return (int)m_toolNavigationList.itemSelectedIndex; }
        }

        /// <summary>
        /// Currently selected color mode (third component on toolset icon at the right)
        /// </summary>
        public int indexItemColorMode
        {
            get { return (int)m_colorModeNavigationList.itemSelectedIndex; }
        }

        /// <summary>
        /// Header with icons of tool containers
        /// </summary>
        public ToolNavigationList toolNavigationList
        {
            get { return m_toolNavigationList; }
        }

        /// <summary>
        /// Header with icons of tools
        /// </summary>
        public ColorModeNavigationList colorModeNavigationList
        {
            get { return m_colorModeNavigationList; }
        }
        /// <summary>
        /// ArtToolBox turns this on while a drawing-mode switch waits for its answer, and
        /// HandleOC(SelectDrawingModeOC) turns it off.
        /// </summary>
        public GameObject coloringModeBlocker
        {
            get { return m_coloringModeBlocker; }
        }

        /// <summary>
        /// Turned on during container switches and turned off in ArtToolBox's
        /// HandleOC(SelectDrawingModeContainerOC).
        /// </summary>
        public GameObject toolNavigationBlocker
        {
            get { return m_toolNavigationBlocker; }
        }
        public GameObject leftArrowToolNavigation
        {
            get { return m_leftArrowToolNavigation; }
        }
        public GameObject rightArrowToolNavigation
        {
            get { return m_rightArrowToolNavigation; }
        }
        /// <summary>
        /// ArtToolBox hides both drawing-mode arrows when the selected container allows at most one
        /// mode.
        /// </summary>
        public GameObject leftArrowDrawingMode
        {
            get { return m_leftArrowDrawingMode; }
        }
        public GameObject rightArrowDrawingMode
        {
            get { return m_rightArrowDrawingMode; }
        }
        public Button doneButton
        {
            get { return m_doneButton; }
        }

        public Button clearButton
        {
            get { return m_clearButton; }
        }
        public Button undoButton
        {
            get { return m_undoButton; }
        }
        public Image TextModeImage
        {
            get { return m_TextModeImage; }
        }

        /// <summary>
        /// ArtToolBox rotates this 180 degrees about Y for the left hand and back to zero for the
        /// right.
        /// </summary>
        public Transform toolContainerIcon
        {
            get { return m_toolContainerIcon; }
        }

        /// <summary>
        /// Shown by ArtToolBox when a container allows no drawing mode.
        /// </summary>
        public GameObject noColoringMode
        {
            get { return m_noColoringMode; }
        }

        public GameObject frameSelectedToolContainer
        {
            get {  return m_frameSelectedToolContainer; }
        }
        [SerializeField] private MaskEffect m_animMaskFilling;
        [SerializeField] private MaskEffect m_animMaskFrame;

        [SerializeField] private GameObject m_coloringModeBlocker;
        [SerializeField] private GameObject m_toolNavigationBlocker;
        [SerializeField] private List<Image> m_colorPickList;
        [SerializeField] private GameObject m_colorSelector;
        [SerializeField] private GameObject m_doneMask;
        [SerializeField] private AnimationPlayer m_animFreeColoring;
        [SerializeField] private AnimationPlayer m_animMaskedColoring;
        [SerializeField] private AnimationPlayer m_animBucketRotating;
        [SerializeField] private AnimationPlayer m_animPencilFreeColoring;
        [SerializeField] private AnimationPlayer m_animColorFilling;
        [SerializeField] private AnimationPlayer m_animPencilMaskedColoring;
        [SerializeField] private AnimationPlayer m_animClearButton;
        [SerializeField] private AnimationPlayer m_animUndoButton;
        [SerializeField] private Image m_TextModeImage;
        [SerializeField] private GameObject m_leftArrowToolNavigation;
        [SerializeField] private GameObject m_rightArrowToolNavigation;
        [SerializeField] private GameObject m_leftArrowDrawingMode;
        [SerializeField] private GameObject m_rightArrowDrawingMode;
        [SerializeField] private Transform m_toolContainerIcon;
        [SerializeField] private GameObject m_noColoringMode;

        public enum State
        {
            OPEN,
            CLOSED
        }

        public AnimationPlayer animClearButton
        {
            get { return m_animClearButton; }
        }

        public AnimationPlayer animUndoButton
        {
            get { return m_animUndoButton; }
        }


        public AnimationPlayer animPencilMaskedColoring
        {
            get { return m_animPencilMaskedColoring; }
        }

        public AnimationPlayer animFreeColoring
        {
            get { return m_animFreeColoring; }
        }

        public AnimationPlayer animMaskedColoring
        {
            get { return m_animMaskedColoring; }
        }

        public AnimationPlayer animBucketRotating
        {
            get { return m_animBucketRotating; }
        }

        public AnimationPlayer animPencilFreeColoring
        {
            get { return m_animPencilFreeColoring; }
        }

        public AnimationPlayer animColorFilling
        {
            get { return m_animColorFilling; }
        }

        private Color m_currentColor;

        /// <summary>
        /// Change position of color selector
        /// </summary>
        /// <param name="color">Color to find in m_colorPickList</param>
        public void HighlightColor(Color color)
        {
            // The color is stored first, so currentColor changes even when no swatch matches and
            // the selector stays where it was.
            m_currentColor = color;
            for (int i = 0; i < m_colorPickList.Count; ++i)
            {
                // The first matching swatch wins because of the break below.
                if (UtilsColor.CompareColor(m_colorPickList[i].color, color))
                {
                    var oldParent = m_colorSelector.GetComponent<RectTransform>().parent;
                    var newParent = m_colorPickList[i].GetComponent<RectTransform>();
                    // Passing false keeps the selector's local layout under the new swatch instead
                    // of its world position. Its CanvasGroup alpha is then set to 0.
                    m_colorSelector.GetComponent<RectTransform>().SetParent(newParent, false);
                    m_colorSelector.GetComponent<CanvasGroup>().alpha = 0;
                    // Takes the mask from the first child of the old and new parents. A parent
                    // without children makes GetChild(0) throw, and a child without a RectMask2D
                    // is skipped by the null checks.
                    var oldMask = oldParent.GetChild(0).GetComponent<RectMask2D>();
                    if (oldMask != null)
                    {
                        oldMask.enabled = false;
                    }
                    var newMask = newParent.GetChild(0).GetComponent<RectMask2D>();
                    if (newMask != null)
                    {
                        newMask.enabled = true;
                    }
                    break;
                }
            }
        }
    }
}
