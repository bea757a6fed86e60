using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.OfflineExperience.PageViewToggle
{
    /// <summary>
    /// Button script that communicats with parent grid to rearrange itself in grid system
    /// </summary>
    public class FillerNode : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
    {
        // Reference to rearrangeable grid container
        RearrangeableGrid myGrid;
        // Is pointer over this button?
        bool pointerIn;

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Initialize button based off of scene configuration
        /// </summary>
        private void Init()
        {
            // Searches this object and its ancestors. Update uses myGrid unchecked, so the node
            // must sit under a RearrangeableGrid.
            myGrid = GetComponentInParent<RearrangeableGrid>();
        }

        /// <summary>
        /// Called when user is touching button
        /// </summary>
        /// <param name="eventData"></param>
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Enter and exit only arrive when an event system and a raycaster can hit this object.
            pointerIn = true;
        }

        /// <summary>
        /// Called when user moves finger away from button
        /// </summary>
        /// <param name="eventData"></param>
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            pointerIn = false;
        }

        /// <summary>
        /// Each frame, send message to grid to update this button's position if it is grabbed
        /// </summary>
        private void Update()
        {
            // Only while a node is held and the grid is not gliding is this transform handed to
            // the grid.
            if (pointerIn && myGrid.IsNodeGrabbed() && !myGrid.IsGliding)
            {
                myGrid.SetNewGrabbedNodePosition(transform);
            }
        }
    }
}
