using UnityEngine;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Panel with icons to switch between line tools 
    /// </summary>
    public partial class LinePanel : ArtToolBoxPanelBase
    {

    }
}
