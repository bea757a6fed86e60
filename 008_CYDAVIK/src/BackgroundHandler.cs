/*
 * Keeps the newest handler alive and, on start and on every scene load, sets each active camera to
 * clear depth only, so the colour drawn by earlier cameras stays visible; active scenes whose name
 * starts with "InitBefore" are left alone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundHandler : MonoBehaviour
{
    public static BackgroundHandler instance { get; private set; }

    private void Awake()
    {
        if (instance != null)
        {
            // Destroying the older handler's whole GameObject lets the newest instance win.
            Destroy(instance.gameObject);
        }

        instance = this;
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    // Use this for initialization
    void Start()
    {
        SetAllCameraClearFlags();
    }

    private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        SetAllCameraClearFlags();
    }

    void SetAllCameraClearFlags()
    {


        if (SceneManager.GetActiveScene().name.StartsWith("InitBefore"))
        {
            return;
        }

        var cameras = FindObjectsOfType<Camera>();
        for (int ii = 0; ii < cameras.Length; ++ii)
        {
            cameras[ii].clearFlags = CameraClearFlags.Depth;
        }
    }
}
