/*
 * Animates a drawer and its scroll content between two states with coroutines driven by
 * Time.deltaTime. OpenDrawer snaps the content to the origin, lerps the drawer's y from -1 to
 * DRAWER_OUT_POS over returnTime, then enables vertical scrolling. ReturnDrawer first scrolls the
 * content back to y 2 and then moves the drawer to y 2, splitting returnTime between the two steps
 * by distance, and then disables vertical scrolling. isSwitching rejects calls while a return is
 * running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience.Buttons
{
    public class DrawerAreaReturn : MonoBehaviour
    {
        public ScrollRect scrollControl;
        public RectTransform scrollContent;

        public RectTransform drawerParent;

        public float returnTime;
        private float _scrollReturnTime;
        private float _drawerReturnTime;

        private const float DRAWER_OUT_POS = -288f;

        private bool isSwitching;

        public void OpenDrawer()
        {
            if (isSwitching)
                return;

            // The content is snapped to the top before the drawer starts moving.
            scrollContent.anchoredPosition = Vector2.zero;
            StartCoroutine(OpenDrawerOverDuration());
        }

        private IEnumerator OpenDrawerOverDuration()
        {
            float timer = 0;

            while (true)
            {
                timer += Time.deltaTime;
                var newPos = drawerParent.anchoredPosition;
                // On the last frame timer/returnTime reaches or passes 1, and Lerp clamps it, so
                // the drawer ends exactly at DRAWER_OUT_POS; a returnTime of 0 finishes in one
                // frame.
                newPos.y = Mathf.Lerp(-1, DRAWER_OUT_POS, timer/returnTime);
                drawerParent.anchoredPosition = newPos;
                yield return 0;

                if (timer >= returnTime)
                {
                    timer = 0;
                    break;
                }
            }

            // Scrolling is enabled only after the drawer is fully out.
            scrollControl.vertical = true;
            isSwitching = false;
        }

        public void ReturnDrawer()
        {
            if (isSwitching)
                return;

            isSwitching = true;
            StartCoroutine(ReturnOverDuration());
        }

        private IEnumerator ReturnOverDuration()
        { 
            float startingY = scrollContent.anchoredPosition.y;
            // Splits returnTime by how far the content has scrolled. For example, a startingY of
            // 288 gives 288 / (288 + 288), half the time. A startingY of 0 gives a ratio of
            // 0, so the whole time goes to the drawer.
            float scrollRatio = Mathf.Abs(startingY) / (Mathf.Abs(startingY) + Mathf.Abs(DRAWER_OUT_POS));
            _scrollReturnTime = returnTime * scrollRatio;
            _drawerReturnTime = returnTime - _scrollReturnTime;

            float timer = 0;

            while (true)
            {
                timer += Time.deltaTime;
                var newPos = scrollContent.anchoredPosition;
                // A zero _scrollReturnTime makes t infinite, which Lerp clamps to 1, so the
                // content snaps to y 2 in one frame.
                newPos.y = Mathf.Lerp(startingY, 2, timer/_scrollReturnTime);
                scrollContent.anchoredPosition = newPos;
                yield return 0;

                if (timer >= _scrollReturnTime)
                {
                    timer = 0;
                    break;
                }
            }

            while (true)
            {
                timer += Time.deltaTime;
                var newPos = drawerParent.anchoredPosition;
                // The drawer starts from DRAWER_OUT_POS, not from its current y.
                newPos.y = Mathf.Lerp(DRAWER_OUT_POS, 2, timer/_drawerReturnTime);
                drawerParent.anchoredPosition = newPos;
                yield return 0;

                if (timer >= _drawerReturnTime)
                {
                    break;
                }
            }

            scrollControl.vertical = false;
            isSwitching = false;
        }
    }
}
