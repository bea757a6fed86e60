/*
 * Singleton bridge from Unity to an Android Java plugin and the current activity, used for
 * printing images, saving them to storage, handling auth tokens and microphone permission. Images
 * given as URLs are downloaded by LoadImage, re-encoded to base64 PNG and handed to a callback:
 * print, stamp the user name then print, or save. Starting a download stops the one held in
 * m_coroutine, so only the latest request completes. Token calls are delegated to the static
 * NativeWrapper. Print, save and permission calls are skipped on platforms other than Android.
 */
using System;
using System.Collections;

using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.UI.V1
{
    public class MobilePluginControl : MonoBehaviour
    {
        public const string ENUMERATE_APPS = "constellation_app_enumerate_apps";

        /// <summary>
        /// Holds the running image download so that a new print or save request can stop it first.
        /// </summary>
        private IEnumerator m_coroutine;

        /// <summary>
        /// Cached microphone status, starting as UNDEFINED. GetMicrophonePermissionStatus keeps
        /// DENY_WITH_NEVER_ASK and AUTO_DENY instead of turning them into DENY.
        /// </summary>
        public MicrophoneStatus permission;

        /***
         * Android specific objects
         * */
        private AndroidJavaObject m_currentActivity;
        private AndroidJavaObject m_pluginObject;

        public static MobilePluginControl instance { get; private set; }

        void Awake()
        {
            // A second instance removes only this component, not its GameObject, and the first
            // instance stays registered.
            if (instance != null)
            {
                Destroy(this);
                return;
            }

            instance = this;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // UnityPlayer's static currentActivity is the running Android activity. It is the
            // target for save and permission calls and is passed to the plugin's print.
            m_currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            m_pluginObject = new AndroidJavaObject("com.cydavik.unityplugins.NativeWrapper");

            Debug.Log("LoadingIndicatorHandler: NativeWrapper started.");
            permission = MicrophoneStatus.UNDEFINED;
        }

        public void DisplayIndicator(bool flag)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(flag);
        }

        public void SendToPrinter_URL(string szURL, bool shouldStampName)
        {
            if (m_coroutine != null) StopCoroutine(m_coroutine);
            Debug.LogWarning("SendToPrinter_URL szURL = " + szURL);
            DisplayIndicator(true);
            // Stamping goes through StampName, then OnNameStamped, before printing. Otherwise the
            // downloaded image is printed directly.
            if (shouldStampName)
                m_coroutine = LoadImage(szURL, StampName);
            else
                m_coroutine = LoadImage(szURL, SendToPrinter);
            StartCoroutine(m_coroutine);
        }

        public void StampName(string s)
        {
            // A temporary object carrying a Camera and TextMeshToTexture does the stamping and
            // reports back through OnNameStamped.
            GameObject go = new GameObject("NameStamper", typeof(Camera), typeof (TextMeshToTexture));
            TextMeshToTexture textMeshToTexture = go.GetComponent<TextMeshToTexture>();

            // A 1x1 placeholder: Texture2D.LoadImage resizes it to the decoded image before Apply
            // uploads it.
            Texture2D imageTex = new Texture2D(1,1,TextureFormat.ARGB32,false);
            imageTex.LoadImage(Convert.FromBase64String(s));
            imageTex.Apply();
            textMeshToTexture.StampNameToTexture(imageTex, CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserName(), OnNameStamped);
        }

        public void OnNameStamped(Texture2D tex)
        {
            // The stamped result is re-encoded as JPG for printing, while plain downloads are sent
            // as PNG.
            byte[] bitmapData = tex.EncodeToJPG();
            string printBase64 = Convert.ToBase64String(bitmapData);
            SendToPrinter(printBase64);
            tex = null;
        }

        /// <summary>
        /// Downloads the image, converts it to base64 PNG and passes the string to the callback.
        /// Every exit path hides the loading indicator.
        /// </summary>
        IEnumerator LoadImage(string imagePath, Action<string> OnImageLoadComplete)
        {
            WWW imageLoader = new WWW(imagePath);
            yield return imageLoader;
            // On a download error the loader is disposed and the loading indicator hidden before
            // the early exit.
            if (!String.IsNullOrEmpty(imageLoader.error))
            {
                Debug.LogError(imageLoader.error);
                imageLoader.Dispose();
                DisplayIndicator(false);
                yield break;
            }

            if (imageLoader.texture != null)
            {
                //converting texture to bytes array
                byte[] bitmapData = imageLoader.texture.EncodeToPNG();
                //converting bytes array to base64 string
                string printBase64 = Convert.ToBase64String(bitmapData);

                if (OnImageLoadComplete != null)
                {
                    OnImageLoadComplete(printBase64);
                }
                bitmapData = null;
            }
            else
            {
                Debug.LogError("can't load texture from " + imagePath);
            }

            imageLoader.Dispose();
            imageLoader = null;
            // Asset unloading is started but not awaited before the coroutine ends.
            Resources.UnloadUnusedAssets();
            DisplayIndicator(false);
            yield break;
        }

        public void SendToPrinter_Bytes(byte[] inBytes)
        {
            string printBase64 = Convert.ToBase64String(inBytes);
            // Hides the indicator here as well as in SendToPrinter, because this path never showed
            // it through LoadImage.
            DisplayIndicator(false);
            SendToPrinter(printBase64);
        }

        public void SendToPrinter(string base64Data)
        {
            // On platforms other than Android only the indicator changes, and nothing is printed.
            DisplayIndicator(false);
            if (Application.platform == RuntimePlatform.Android)
            {
                // A false result from the plugin's print call opens the feature-unavailable popup.
                bool okFlag = m_pluginObject.Call<bool>("print", m_currentActivity, base64Data);
                if (!okFlag)
                    Transmitter.instance.Send(new OpenPopupSC("POPUP_FEATURE_UNAVAILABLE_DEVICE"));
            }
        }

        public bool IsUrlSchemeValid(string scheme)
        {
            Debug.Log("Determing if scheme is valid");

            return NativeWrapper.IsUrlSchemeValidNative(scheme);
        }

        public void SetXauthToken(string token)
        {
            Debug.Log("Setting token");

            NativeWrapper.SaveTokenNative(token);
        }

        /// <summary>
        /// Builds the authority list from the bundle ids of the enumerated apps. If that list is
        /// null or empty, it falls back to DefaultAndroidAuthorities. Off Android the wrapper
        /// returns an empty string.
        /// </summary>
        public string GetXauthTokens()
        {
            string[] authorities = null;

            if (AppSessionManager.EnumeratedAppList != null && AppSessionManager.EnumeratedAppList.Count > 0)
            {
                System.Collections.Generic.List<String> authorityList = new System.Collections.Generic.List<string>();

                foreach (EnumeratedApp enumeratedApp in AppSessionManager.EnumeratedAppList)
                {
                    authorityList.Add(enumeratedApp.m_bundle_id);
                }

                authorities = authorityList.ToArray();
            }
            else
            {
                authorities = AppSessionManager.instance.DefaultAndroidAuthorities;
            }

            return NativeWrapper.GetTokensNative(authorities);
        }

        public void DeleteXauthToken()
        {
            NativeWrapper.DeleteTokenNative();
        }

        /// <summary>
        /// Anything failing the base64 test is treated as a URL. A 12-character run of letters and
        /// digits counts as base64, while a URL fails on its ':' or '.' characters.
        /// </summary>
        public void SaveImageToLocalDrive(string szData,string fileName = "")
        {
            if (IsBase64String(szData))
                SaveImageToLocalDrive_Base64(szData, fileName);
            else
                SaveImageToLocalDrive_URL(szData, fileName);
        }

        /// <summary>
        /// A fileName is required. On Android the activity's save result is only logged, so true
        /// means just that a name was given.
        /// </summary>
        public bool SaveImageToLocalDrive_Base64(string base64Data , string fileName)
        {
            if(String.IsNullOrEmpty(fileName))
            {
                Debug.LogError("Cannot save: No fileName present");
                return false;
            }

            if (Application.platform == RuntimePlatform.Android)
            {      
                string szReturnData = m_currentActivity.Call<string>("save", base64Data, fileName);
                Debug.Log(szReturnData);

                switch (szReturnData)
                {
                    case ("SUCCESS"):
                        Debug.Log("Success save");
                        break;
                    case ("UNAVAILABLE_STORAGE"):
                        Debug.LogError("UNAVAILABLE_STORAGE");
                        break;
                    case ("PERMISSION_REQUESTED"):
                        Debug.LogError("Permission Request");
                        break;
                    default:
                        Debug.LogError("SaveImageToLocalDrive_Base64: No case for szReturnData = " + szReturnData);
                        break;
                }
            }
            return true;
        }

        public bool SaveImageToLocalDrive_URL(string szURL , string fileName = "")
        {
            if (m_coroutine != null) StopCoroutine(m_coroutine);
            if (String.IsNullOrEmpty(fileName))
            {                
                    // Takes the last path segment as the name. A URL ending in /img/photo.png
                    // gives photo.png; one ending in a slash gives an empty name, which has no dot
                    // and fails.
                    fileName = szURL.Substring(szURL.LastIndexOf('/') + 1); //get filename from url
                    if (!fileName.Contains("."))
                    {
                        Debug.LogError("No file name in URL nor provided");
                        return false;
                    }       
            }

            // The lambda captures fileName so that the download callback saves under the chosen
            // name.
            Action<string> SaveToDrive = (s) => { SaveImageToLocalDrive_Base64(s, fileName); };
            m_coroutine = LoadImage(szURL, SaveToDrive);
            StartCoroutine(m_coroutine);
            return true;
        }

        /// <summary>
        /// Reports true on every platform other than Android, where no permission check is made.
        /// </summary>
        public bool HasRecordingPermission()
        {
            bool boolReturnData = true;
            if (Application.platform == RuntimePlatform.Android)
            {
                boolReturnData = m_currentActivity.Call<bool>("hasRecordingPermission");
            }
            return boolReturnData;
        }

        public void RequestRecordingPermission()
        {            
            if (Application.platform == RuntimePlatform.Android)
            {
                // A request is made only when permission is not already held. The outcome is read
                // later through GetMicrophonePermissionStatus.
                bool boolReturnData = m_currentActivity.Call<bool>("hasRecordingPermission");
                if (!boolReturnData)
                {
                    m_currentActivity.Call("requestRecordingPermission");
                }
            }
        }

        /// <summary>
        /// Off Android, returns the cached status unchanged, which is UNDEFINED unless something
        /// has set it.
        /// </summary>
        public MicrophoneStatus GetMicrophonePermissionStatus()
        {              
            if (Application.platform == RuntimePlatform.Android)
            {
                bool boolReturnData = m_currentActivity.Call<bool>("hasRecordingPermission");
                if (!boolReturnData)
                {
                    Debug.Log("Recording status DENY");
                    if (permission != MicrophoneStatus.DENY_WITH_NEVER_ASK && permission != MicrophoneStatus.AUTO_DENY)
                    {
                        permission = MicrophoneStatus.DENY;
                    }
                }
                else
                {
                    Debug.Log("Recording status ALLOW");
                    permission = MicrophoneStatus.ALLOW;
                }
            }
            return permission;
        }

        public void OpenSystemSetting()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                m_currentActivity.Call("openAppSettings"); 
             }
        }

        public bool IsBase64String(string s)
        {
            // Requires a trimmed length that is a multiple of four and only base64 alphabet
            // characters, with at most three trailing '=' signs.
            s = s.Trim();
            return (s.Length % 4 == 0) && System.Text.RegularExpressions.Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,3}$", System.Text.RegularExpressions.RegexOptions.None);
        }
    }
}
