/*
 * While a grid node is grabbed and the pointer is over this area, moves the scroll content
 * vertically every frame until the pointer leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.OfflineExperience.PageViewToggle
{
    /// <summary>
    /// Allows scrolling of the gridlayout when a node is grabbed and scrolls pass layout boundaries
    /// </summary>
    public class ScrollArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] RearrangeableGrid myGrid;
        [SerializeField] RectTransform scrollContent;
        [SerializeField] float scrollSpeed = 1f;
        bool _scrolling = false;
        

        IEnumerator Scroll()
        {
            while (_scrolling)
            {
                Vector3 newPos = scrollContent.position;
                // Speed is in world units per second; a positive value moves the content up and a
                // negative one moves it down.
                newPos.y += scrollSpeed * Time.deltaTime;
                scrollContent.position = newPos;
                yield return 0;
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // No scrolling starts during a glide, and the _scrolling check keeps a second
            // coroutine from starting while one runs.
            if (myGrid.IsNodeGrabbed() && !myGrid.IsGliding && !_scrolling)
            {
                _scrolling = true;
                StartCoroutine(Scroll());
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _scrolling = false;
        }
    }
}
