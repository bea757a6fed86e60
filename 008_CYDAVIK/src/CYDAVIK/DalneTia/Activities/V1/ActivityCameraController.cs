/*
 * Holds the activity's main camera and can switch the UI layer's canvas to screen-space-camera
 * rendering through that camera.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using UnityEngine;

	using CYDAVIK.Core.V1.UI;

    public class ActivityCameraController : MonoBehaviour
    {
        [SerializeField] private Camera cameraMain = null;

        public static ActivityCameraController Find()
        {
            // Searches the whole scene and returns null when no active instance exists.
            return FindObjectOfType<ActivityCameraController>();
        }

        public Camera getCamera
        {
            get { return cameraMain; }
        }

        public void InitializeUILayerCanvas()
        {
            var container = UILayer.Find();

            var canvas = container.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.pixelPerfect = true;
            canvas.worldCamera = cameraMain;
            // The canvas plane sits 100 units in front of cameraMain.
            canvas.planeDistance = 100f;
            canvas.sortingOrder = 0;
        }
    }
}
