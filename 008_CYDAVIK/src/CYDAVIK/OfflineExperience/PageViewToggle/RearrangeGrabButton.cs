/*
 * Lets a press on this graphic pick up its enclosing GridNode and drag it over the grid. A press
 * starts Holding, which after a short hold hands the node to the RearrangeableGrid and switches
 * off the layout components around the content. OnDrag then moves the node to the pointer. Release
 * hands the node back and switches the layouts on again. _holding, _dragging and _timer carry
 * state between these handlers and are cleared on every release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.OfflineExperience;

namespace CYDAVIK.OfflineExperience.PageViewToggle
{
    public class RearrangeGrabButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        Graphic myGraphic;
        RectTransform _parent;

        float _timer;
        bool _holding;
        bool _dragging;

        /// <summary>
        /// Seconds a press must last before it becomes a grab. At 60 frames per second one frame
        /// adds about 0.0167, so the first Holding pass already exceeds it.
        /// </summary>
        float _holdDelay = 0.01f;


        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            myGraphic = GetComponent<Graphic>();
            // The drag moves this GridNode's RectTransform, so the whole node follows the pointer,
            // not just this button.
            _parent = GetComponentInParent<GridNode>().GetComponent<RectTransform>();
        }

        IEnumerator Holding()
        {
            while (_holding)
            {   
                _timer += Time.deltaTime;
                if (_timer > _holdDelay)
                {
                    GetComponentInParent<RearrangeableGrid>().SetGrabbedNode(GetComponentInParent<GridNode>());
                    _dragging = true;
                    // Clearing _holding ends the loop after this pass, so the grab runs once per
                    // press.
                    _holding = false;
                    // Stops this graphic catching raycasts, so pointer events can reach whatever
                    // lies under the dragged node.
                    myGraphic.raycastTarget = false;

                    yield return new WaitForEndOfFrame();
                    GameObject contentParent = FindObjectOfType<RearrangeView>().ContentParent;

                    // The layout groups and fitter are switched off so they do not pull the
                    // dragged node and its neighbours back into place while positions are set by
                    // hand.
                    contentParent.GetComponent<GridLayoutGroup>().enabled = false;

                    VerticalLayoutGroup vlg = contentParent.GetComponent<GridLayoutGroup>().transform.parent.GetComponent<VerticalLayoutGroup>();
                    Vector2 currentSize = vlg.GetComponent<RectTransform>().sizeDelta;
                    vlg.enabled = false;
                    vlg.GetComponent<ContentSizeFitter>().enabled = false;
                    // This next line fixes a very odd bug where the contents of the container
                    // would flash from top to bottom upon the first drag
                    vlg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentSize.y);
                }
                yield return 0;
            }
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {


            if (_dragging)
            {
                Vector3 newPos = Vector3.zero;
                // Converts the pointer's screen position to a world point on the canvas plane,
                // using the first Camera found in the scene.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(_parent.GetComponentInParent<Canvas>().GetComponent<RectTransform>(),
                eventData.position,
                FindObjectOfType<Camera>(),
                out newPos);
                _parent.transform.position = newPos;

                
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            // A new press is ignored while this button is holding or dragging, or while any node
            // of the grid is already grabbed.
            if (!_holding && !_dragging && !GetComponentInParent<RearrangeableGrid>().IsNodeGrabbed())
            {
                _holding = true;
                    
                StartCoroutine(Holding());
            }


        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (_dragging)
            {
                myGraphic.raycastTarget = true;

                // SetGrabbedNode reparented the node under the grid's own transform, so
                // GetComponentInParent still finds the same grid here.
                GetComponentInParent<RearrangeableGrid>().ReleaseGrabbedNode();
                GameObject contentParent = FindObjectOfType<RearrangeView>().ContentParent;
                contentParent.GetComponent<GridLayoutGroup>().enabled = true;
                VerticalLayoutGroup vlg = contentParent.GetComponent<GridLayoutGroup>().transform.parent.GetComponent<VerticalLayoutGroup>();
                vlg.enabled = true;
                vlg.GetComponent<ContentSizeFitter>().enabled = true;
                
            }

            // A release before the hold delay only clears _holding, which stops Holding at its
            // next check.
            _timer = 0;
             _holding = false;
             _dragging = false;

            

        }
    }
}
