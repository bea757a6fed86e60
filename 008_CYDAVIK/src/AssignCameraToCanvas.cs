using UnityEngine;
/// <summary>
/// This component must be attached to any UI Canvas with Render Mode = Screen Space Camera, it assigns the camera that has the desired name to that Canvas.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class AssignCameraToCanvas : MonoBehaviour {

    /// <summary>
    /// Must match the camera GameObject name exactly; GameObject.Find only finds active objects.
    /// </summary>
    [SerializeField]
    private string m_cameraName;
    
    /// <summary>
    /// Runs in Awake, so the camera must already exist in the scene; every missing link is skipped
    /// silently.
    /// </summary>
    private void Awake() 
    {
        if(!string.IsNullOrEmpty(m_cameraName))
        {
            GameObject cameraObject = GameObject.Find(m_cameraName);

            if(cameraObject != null)
            {
                Camera currentCamera = cameraObject.GetComponent<Camera>();

                if(currentCamera != null)
                {
                    Canvas thisCanvas = GetComponent<Canvas>();

                    if(thisCanvas != null)
                    {
                        thisCanvas.worldCamera = currentCamera;
                    }
                }
            }
        }
    }
}
