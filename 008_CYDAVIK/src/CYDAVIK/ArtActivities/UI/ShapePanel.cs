using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Panel with icons to switch between shape tools
    /// </summary>
    public class ShapePanel : ArtToolBoxPanelBase
    {
        [SerializeField] private List<Image> m_shapeList;

        /// <summary>
        /// Highlights the shape button of the currently selected tool
        /// </summary>
        public void UpdateShapeColor()
        {
            // Indexes by currentToolId, so this throws if the tool id is beyond the shape list.
            for (int i = 0; i < m_shapeList.Count; i++)
                m_shapeList[i].enabled = false;
            m_shapeList[currentToolId].enabled = true;
        }
    }
}
