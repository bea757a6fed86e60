/*
 * Tool panel of the toolbox. On top of the panel base it exposes the hand selector list that
 * ArtToolBox wires to SwapHand and TapSwapHand, and it hides the base UpdateColor.
 */
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Art.V1.UI.PooledScrollRect;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Art.V1.UI.Animation;
using UIs.PooledScrollRect;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Toolbox panel with icons of tools
    /// </summary>
    public class ToolPanel : ArtToolBoxPanelBase
    {
        [SerializeField] private Image m_togglePencil;
        [SerializeField] private Image m_toggleMarker;
        [SerializeField] private Image m_togglePaint;
        [SerializeField] private Image m_toggleEraser;
        [SerializeField] private Image m_colorPanel;
        /// <summary>
        /// Hand selector list; ArtToolBox sets its index to 0 for the right hand and 1 for the left
        /// hand.
        /// </summary>
        [SerializeField] private ColorModeNavigationList m_colorModeNavigationList;

        public ColorModeNavigationList ColorModeNavigationList
        {
            get { return m_colorModeNavigationList; }
        }

        /// <summary>
        /// Called when color changed
        /// </summary>
        /// <param name="color">New color</param>
        public new void UpdateColor(Color color)
        {
            // Hides the base method with new. The body makes the same call as the base version, so
            // calling through an ArtToolBoxPanelBase reference behaves the same.
            UpdateColor(ANIMATION_TIME, color);
        }
    }
}
