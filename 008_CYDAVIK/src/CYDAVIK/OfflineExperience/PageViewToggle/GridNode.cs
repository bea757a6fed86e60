using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.OfflineExperience.PageViewToggle
{
    /// <summary>
    /// script for buttons that communicate locatiosn to and are managed by a rearrangeable grid
    /// </summary>
    public class GridNode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        // Reference to grid manager object this button belongs to
        RearrangeableGrid myGrid;
        // Script holding reference to object image
        UnityEngine.UI.Graphic myGraphic;	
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
            // Includes this object itself. The result stays null until Start runs.
            myGrid = GetComponentInParent<RearrangeableGrid>();
            // SetGrabbedNode and ReleaseGrabbedNode need a Graphic on this same object.
            myGraphic = GetComponent<UnityEngine.UI.Graphic>();	//get Image Component
        }

        /// <summary>
        /// Disables button from showing when user is dragging item
        /// </summary>
        public void SetGrabbedNode()
        {
            // Hides the node's own graphic while it is held. ReleaseGrabbedNode restores it.
            myGraphic.enabled = false;
        }

        /// <summary>
        /// Re-enables button after it has been dropped
        /// </summary>
        public void ReleaseGrabbedNode()
        {
            myGraphic.enabled = true;
        }

        /// <summary>
        /// Called when user is touching button
        /// </summary>
        /// <param name="eventData"></param>
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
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
            if (pointerIn)
            {
                // Logs every frame for as long as the pointer stays over a node with no grid.
                if(myGrid == null)
                {
                    Debug.Log(gameObject.name + " has no reference to the grid.");
                    return;
                }
                // Only while a node is held and the grid is not gliding is this transform handed
                // to the grid.
                if(myGrid.IsNodeGrabbed() && !myGrid.IsGliding)
                {
                    myGrid.SetNewGrabbedNodePosition(transform);
                }
            }
        }
    }
}
