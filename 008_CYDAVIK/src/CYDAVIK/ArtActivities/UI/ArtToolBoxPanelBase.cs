using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Base class for panels on toolbox containing elements for accessing with tools creation where the elements are switched with swipe
    /// </summary>
    public class ArtToolBoxPanelBase : MonoBehaviour
    {
        [SerializeField] private List<Image> m_toolList;
        [SerializeField] private List<Image> m_colorList;
        [SerializeField] private GameObject m_leftColorPlacer;
        [SerializeField] private GameObject m_rightColorPlacer;
        [SerializeField] private Animator m_onAndOffAnimator;

        protected const float ANIMATION_TIME = 0.3f;

        public delegate void ActionDelegate();

        public event ActionDelegate OpenPanelAction;
        public event ActionDelegate ClosePanelAction;

        /// <summary>
        /// Id of currently selected tool
        /// </summary>
        public int currentToolId
        {
            // Public set with protected get, so outside code can change the selected id but only
            // panels read it.
            protected get; set;
        }

        private Color m_currentColor;

        /// <summary>
        /// Currently selected color
        /// </summary>
        public Color currentColor
        {
            get { return m_currentColor; }
        }

        public bool isOpen
        {
            get { return m_isOpen; }
        }

        private bool m_isOpen;

        /// <summary>
        /// Show/hide panel with animation
        /// </summary>
        /// <param name="duration">Duration of animation</param>
        /// <param name="activate">Show/hide</param>
        private void AnimateShowPanel(float duration, bool activate)
        {
            // The duration argument is ignored. Timing comes from the animator clips, and isOpen
            // changes at once, not when the animation ends.
            m_isOpen = activate;
            m_onAndOffAnimator.enabled = true;
            m_onAndOffAnimator.Play(activate ? "ToolBoxAnimSwitchOn" : "ToolBoxAnimSwitchOff");
            m_isOpen = activate;
        }


        /// <summary>
        /// Set toolbox panel active
        /// </summary>
        public void OpenPanel()
        {
            // OpenPanel raises OpenPanelAction, but ClosePanel does not raise ClosePanelAction.
            AnimateShowPanel(ANIMATION_TIME, true);
            CheckOpenPanelAction();
        }

        /// <summary>
        /// Set toolbox panel inactive
        /// </summary>
        public void ClosePanel()
        {
            AnimateShowPanel(ANIMATION_TIME, false);
        }

        /// <summary>
        /// Highlights selected tool 
        /// </summary>
        /// <param name="toolId">New tool id</param>
        public void UpdateTool(int toolId)
        {
            // Ids beyond the tool list are ignored and the current highlight is kept, but a
            // negative id is not checked.
            if (toolId >= m_toolList.Count)
                return;
            UpdateTool(ANIMATION_TIME, toolId);
        }

        /// <summary>
        /// Called when color changed.
        /// </summary>
        /// <param name="color">New color</param>
        public void UpdateColor(Color color)
        {
            UpdateColor(ANIMATION_TIME, color);
        }

        /// <summary>
        /// Clears selected tool frame
        /// </summary>
        public void ClearSelectedToolFrame()
        {
            m_toolList[currentToolId].enabled = false;
        }

        protected void UpdateColor(float animationTime, Color color)
        {
            // Colors not in the palette (index < 0) fall back to palette index 0, so currentColor
            // is always a palette color.
            int idNewColor = ToolBoxHelper.ConvertColorToIndex(color);
            if(idNewColor < 0)
            {
                idNewColor = 0;
            }
            m_currentColor = ToolBoxHelper.ConvertIndexToColor(idNewColor);
        }

        private void UpdateTool(float duration, int toolId)
        {
            // The old highlight is cleared before the id changes, or it would stay lit.
            ClearSelectedToolFrame();
            currentToolId = toolId;
            m_toolList[currentToolId].enabled = true;
        }

        /// <summary>
        /// Invokes OpenPanelAction when the panel has been opened
        /// </summary>
        protected void CheckOpenPanelAction()
        {
            if (OpenPanelAction != null)
            {
                OpenPanelAction();
            }
        }

        /// <summary>
        /// Invokes ClosePanelAction when the panel has been closed
        /// </summary>
        protected void CheckClosePanelAction()
        {
            if (ClosePanelAction != null)
            {
                ClosePanelAction();
            }
        }
    }
}
