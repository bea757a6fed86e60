/*
 * View component that keeps the drawing canvas hidden until a FreeDrawScaleAndPositionOC arrives.
 * It then shifts the panel left and scales this object by the scene controller's size factor.
 * Hiding moves the object to local z 150. Showing restores the z captured in Awake, after waiting
 * for the end of the frame.
 */
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawScaleAndPosition : MonoBehaviour, IMonoListener<FreeDrawScaleAndPositionOC>
    {
        [SerializeField]
        private GameObject m_scaleAndPositionPanel;

        /// <summary>
        /// Local z taken in Awake before the first hide; restored when the canvas is shown.
        /// </summary>
        private float m_defaultPositionZ;

        private const float INVISIBLE_POSITION_Z = 150;

        void Awake()
        {
            m_defaultPositionZ = gameObject.transform.localPosition.z;
            setCanvasVisibility(false);
        }

        public virtual float HandleOC(FreeDrawScaleAndPositionOC command)
        {
            SetScaleAndPosition();
            setCanvasVisibility(true);

            return 0f;
        }

        private void SetScaleAndPosition()
        {
            // Half the toolbox width minus the 32-unit picture offset; a 200-wide toolbox gives
            // 100 - 32 = 68, moving the panel 68 units left.
            float scaledPositionX = ArtToolBox.GetWidth() / 2.0f - FreeDrawSceneController.PICTURE_OFFSET_X;

            RectTransform paint = m_scaleAndPositionPanel.GetComponent<RectTransform>();
            var startPosition = paint.anchoredPosition;
            // The shift is relative to the current position, so each handled command moves the
            // panel again.
            float newPositionX = startPosition.x - scaledPositionX;
            float newPositionY = startPosition.y;

            Vector2 newPosition = new Vector2(newPositionX, newPositionY);
            paint.anchoredPosition = newPosition;


            // z stays 1; x and y use maxSizeCoef, which is set when the scene controller sizes the
            // document.
            Vector3 scale = new Vector3(FreeDrawSceneController.instance.maxSizeCoef, FreeDrawSceneController.instance.maxSizeCoef, 1f);
            gameObject.transform.localScale = scale;
        }

        private void setCanvasVisibility(bool isVisible)
        {
            Vector3 pos = Vector3.zero;

            if (isVisible)
            {
                //return z position of ajusted root, because before second repainting in each level, root z change on INVISIBLE_POSITION_Z
                pos = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, m_defaultPositionZ);
                // The visible position is computed now but applied only at the end of the frame.
                StartCoroutine(SetCanvasVisible(pos));
            }
            else
            {
                pos = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, INVISIBLE_POSITION_Z);
                gameObject.transform.localPosition = pos;
            }
        }

        private System.Collections.IEnumerator SetCanvasVisible(Vector3 position)
        {
            yield return new WaitForEndOfFrame();
            gameObject.transform.localPosition = position;
        }
    } // end of class FreeDrawScaleAndPosition

} // end of namespace CYDAVIK.Art.V1.FreeDraw
