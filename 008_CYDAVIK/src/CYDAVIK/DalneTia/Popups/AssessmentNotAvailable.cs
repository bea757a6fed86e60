/*
 * Popup window that, before the base Window setup runs, loads one of two layout prefabs from
 * Resources and parents it under itself. It uses the webview layout when the active scene is the
 * generic webview scene, and the Unity layout otherwise. Pressing the blocker behind the window
 * invokes the caller's callback with an empty string and then closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class AssessmentNotAvailable : Window
    {
        private const string PREFAB_PATH_UNITY = "Popup_AssessmentNotAvailable_Unity";
        private const string PREFAB_PATH_WEBVIEW = "!PrefabsForBuildOnly/Popups/Popup_AssessmentNotAvailable_Webview";
        private const string WEBVIEW_SCENE_NAME = "GenericEmptyWebview";

        private bool IsWebViewScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == WEBVIEW_SCENE_NAME;

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            if (IsWebViewScene)
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }

            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        private void InitPrefabBySceneType()
        {
            InstantiatePrefab(PREFAB_PATH_WEBVIEW);
        }

        private void InitPrefabByDeviceType()
        {
            InstantiatePrefab(PREFAB_PATH_UNITY);
        }

        private void InstantiatePrefab(string prefabName)
        {
            Transform originTransform = Resources.Load<Transform>(prefabName);
            // The copy is made without a parent and attached afterwards; SetParent with one
            // argument keeps its world position.
            Transform instTransform = UnityEngine.Object.Instantiate(originTransform);
            instTransform.SetParent(transform);
        }

        public override void OnBlockerPressed()
        {
            CloseAndGoToParentHomepage();
        }

        private void CloseAndGoToParentHomepage()
        {
            // The callback is optional; with none, the blocker only closes the window.
            if (externalCallBack != null)
            {
                externalCallBack(string.Empty);
            }

            CloseWindow();
        }
    }
}
