/*
 * Click action that declares the three webview choices; its OnClick override is empty, so a click
 * does nothing.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSGoToUrl : DDPSClickAction
    {
        public enum WebviewType
        {
            UniWebview,
            WebviewPopup,
            ExternalBrowser
        }

        public override void OnClick()
        {
        }
    }
}
