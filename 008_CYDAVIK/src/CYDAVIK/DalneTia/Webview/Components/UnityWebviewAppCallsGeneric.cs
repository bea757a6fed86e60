/*
 * Handles the remaining JSON calls from the webview page: printing and saving images, age gates,
 * navigation, opening URLs, spinner control, cache and cookie clearing, and keyboard and shell
 * visibility. Most methods deserialize into a private payload class, then either call a plugin or
 * the webview directly or send a Transmitter command. Each of the two age-gate flows stores its
 * payload in a field and sends OpenAgeGateSC with a private callback. That callback reads the
 * stored payload and then clears it, so only one request of each kind is held at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;

//This file is a dumping ground for one off methods represnting the webview it didn't made sense to create a whole new file
namespace CYDAVIK.DalneTia.Webview.Components
{
    public class UnityWebviewAppCallsGeneric : MonoBehaviour
    {

        #region Print Certificate

        public void PrintCertificate(string jsonUnityCall)
        {
            // The certificate URL is passed to the printer unchanged, unlike PrintImageFromURL,
            // which prefixes the server URI.
            printCertificate ui = Newtonsoft.Json.JsonConvert.DeserializeObject<printCertificate>(jsonUnityCall);
            MobilePluginControl.instance.SendToPrinter_URL(ui.certificateUrl, true);
        }

        #endregion

        #region Print Image
        
        /// <summary>
        /// Prints an Image from the given url.
        /// Note: this is only supported on iOS builds.
        /// </summary>
        public void PrintImageFromURL(string jsonUnityCall)
        {
            printFileFromURL ui = Newtonsoft.Json.JsonConvert.DeserializeObject<printFileFromURL>(jsonUnityCall);
            Debug.Log("AppData.ServerURI = " + AppData.ServerURI + "\nprintFileFromURLObject.imageUrl = " + ui.imageUrl);

            // Data that passes IsBase64String goes to the printer as is. Anything else is treated
            // as a path relative to AppData.ServerURI, so "/img/cert.png" becomes the server URI
            // followed by that path.
            if (IsBase64String(ui.imageUrl))
            {
                MobilePluginControl.instance.SendToPrinter(ui.imageUrl);
            }
            else
            {
                MobilePluginControl.instance.SendToPrinter_URL(AppData.ServerURI + ui.imageUrl, false);
            }
        }

        /// <summary>
        /// Determines if the provided string is base64
        /// </summary>
        public bool IsBase64String(string s)
        {
            // Trims whitespace, then requires a length divisible by 4 and only letters, digits,
            // '+' and '/', with up to three trailing '='. "abcd" passes, "abc" fails on length,
            // and "ab.d" fails on the '.'.
            s = s.Trim();
            return (s.Length % 4 == 0) && Regex.IsMatch(s, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);

        }
        #endregion
        
        /// <summary>
        /// Hold the pending age-gate payloads between the request and the gate's callback; each
        /// callback sets its field back to null when done.
        /// </summary>
        private displayAgeGateWithNavTo m_displayAgeGateWithNavTo;
        private displayAgeGate m_displayAgeGate;
        private IEnumerator m_printCoroutine;
        
        /// <summary>
        /// Displays the Age Gate and takes a nav object to auto redirect to after passing
        /// The Age Gate
        /// </summary>
        public void DisplayAgeGateWithNavTo(string jsonUnityCall)
        {
            // Hides the webview and turns off its automatic show on load before the gate opens. A
            // second call before the gate completes replaces the stored payload.
            m_displayAgeGateWithNavTo = Newtonsoft.Json.JsonConvert.DeserializeObject<displayAgeGateWithNavTo>(jsonUnityCall);
            UnityWebviewController.instance.m_Webview.Hide();
            UnityWebviewController.instance.autoShowWhenLoadComplete = false;
            Core.Synapse.V1.Transmitter.instance.Send(new OpenAgeGateSC(AgeGateCallback));
        }
        
        private void AgeGateCallback()
        {
            // With openBrowser true, the server URI joined with url opens in the external browser.
            // Otherwise url is sent, without the prefix, as an in-app navigation request.
            if (m_displayAgeGateWithNavTo.openInBrowser == true)
            {
                Application.OpenURL(AppData.ServerURI + m_displayAgeGateWithNavTo.url);
            }
            else
            {
                NavigateFromAgeGate(m_displayAgeGateWithNavTo.url);
            }
            m_displayAgeGateWithNavTo = null;
        }
        
        
        /// <summary>
        /// Displays the Age Gate on the Unity side
        /// </summary>
        public void DisplayAgeGate(string jsonUnityCall)
        {
            m_displayAgeGate = Newtonsoft.Json.JsonConvert.DeserializeObject<displayAgeGate>(jsonUnityCall);
            // Unlike the nav variant, this leaves the webview visible and only turns off its
            // automatic show on load.
            UnityWebviewController.instance.autoShowWhenLoadComplete = false;
            Core.Synapse.V1.Transmitter.instance.Send(new  OpenAgeGateSC(DisplayAgeGateCallback));
        }
        
        private void DisplayAgeGateCallback()
        {
            // An empty callback does nothing. A valid name such as "onPassed" or "app.onPassed" is
            // evaluated as "onPassed()" or "app.onPassed()". Anything else, like "x();y", is only
            // logged.
            if (string.IsNullOrEmpty(m_displayAgeGate.callback) == false)
            {
                if (IsCallbackName(m_displayAgeGate.callback))
                {
                    string js_call = m_displayAgeGate.callback + "()";
                    UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(js_call);
                }
                else
                {
                    Debug.LogError("Cannot evaluate age gate JS call, the callback is not a function name");
                }
            }
            m_displayAgeGate = null;
        }

        /// <summary>
        /// Callers must pass a non-null name; DisplayAgeGateCallback tests for null or empty before
        /// calling this.
        /// </summary>
        private static bool IsCallbackName(string name)
        {
            return Regex.IsMatch(name, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$");
        }
        
        private void NavigateFromAgeGate(string navURL)
        {
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC(navURL));
        }
        
        public void Back()
        {
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }
        
        public void GoLogin()
        {
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC("LoginPage"));
        }
        
        
        /// <summary>
        /// Shows Spinner
        /// </summary>
        public void ShowSpinner()
        {
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        }
        
        /// <summary>
        /// Hides Spinner
        /// </summary>
        public void HideSpinner()
        {
            // The spinner is hidden before the try block, so a failure while reading the cookie or
            // URL does not leave it showing.
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            
            try
            {
                // Reads the pageArea cookie for the site root domain.
                string cookieString = UnityWebviewController.instance.m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl), "pageArea");
                
                string urlString = UnityWebviewController.instance.m_Webview.currentUrl;
                // Strips the site root prefix, so with root R a current URL of R + "games/x" is
                // reported as "games/x". URLs on other domains are reported whole.
                if (urlString.StartsWith(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl)) == true)
                {
                    urlString = urlString.Substring(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl).Length);
                }
                
                // Analytics receive the area and path only when the translator instance exists.
                if (MonoBehaviourSingleton<CYDAVIK.Analytics.V1.AnalyticsTranslator>.instance != null)
                {
                    MonoBehaviourSingleton<CYDAVIK.Analytics.V1.AnalyticsTranslator>.instance.SetWebviewCookieAreaAndURL( cookieString, urlString);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.LogError("Cannot Save Cookie of Area and URL");
            }
        }



        #region Open External URL
        
        /// <summary>
        /// Opens a url in the default browser.
        /// </summary>
        public void OpenUrlInBrowser(string jsonUnityCall)
        {
            openUrlInBrowser ui = Newtonsoft.Json.JsonConvert.DeserializeObject<openUrlInBrowser>(jsonUnityCall);
            
            Debug.Log("UnityWebviewAppCallsGeneric: OpenUrlInBrowser with url: " + ui.url );

            // The URL is opened exactly as given, with no server prefix.
            Application.OpenURL(ui.url);
        }
        
        /// <summary>
        /// Opens a url in the built in Unity Webview
        /// </summary>
        public void OpenUrlInApp(string jsonUnityCall)
        {
            openUrlInApp ui = Newtonsoft.Json.JsonConvert.DeserializeObject<openUrlInApp>(jsonUnityCall);
            
            // The in-app case does not load the URL itself; it sends a navigation request carrying
            // the URL unchanged.
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC(ui.url));
        }
        #endregion

        /// <summary>
        /// Refreshes the Webview's current url.
        /// </summary>
        public void RefreshWebview()
        {
            UnityWebviewController.instance.m_Webview.Reload();
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void ClearCache()
        {
            UnityWebviewController.instance.m_Webview.CleanCache();
        }

        /// <summary>
        /// Clears all the cookies.
        /// </summary>
        public void ClearCookies()
        {
            UnityWebviewController.instance.m_Webview.CleanCookie();
        }
        
        /// <summary>
        /// Clears the named cookie.
        /// </summary>
        public void ClearCookie(string jsonUnityCall)
        {
            // Removes only the cookie named by the cookieName key.
            clearCookie ui = Newtonsoft.Json.JsonConvert.DeserializeObject<clearCookie>(jsonUnityCall);
            
            UnityWebviewController.instance.m_Webview.CleanCookie(ui.cookieName);
        }
        
        /// <summary>
        /// Saves an image from the net to the device
        /// </summary>
        public void SaveToDevice(string jsonUnityCall)
        {
            // Reuses the print payload, so the URL is read from the imageUrl key and passed to the
            // plugin without the server prefix.
            printFileFromURL ui = Newtonsoft.Json.JsonConvert.DeserializeObject<printFileFromURL>(jsonUnityCall);
            
            MobilePluginControl.instance.SaveImageToLocalDrive(ui.imageUrl);
        }        
        
        #region Keyboard

        /// <summary>
        /// Takes a bool directly instead of a JSON string.
        /// </summary>
        public void ShowHideKeyboard(bool bShow)
        {
            Core.Mobile.V1.TouchscreenKeyboardControl.instance.ShowHideKeyboard(bShow);
        }
        
        #endregion

        public void ShowShell(string jsonUnityCall)
        {
            showShellEvent ui = Newtonsoft.Json.JsonConvert.DeserializeObject<showShellEvent>(jsonUnityCall);
            
            // Visibility comes from the show_bool key; a missing key sends false.
            Transmitter.instance.Send(new ChangeShellPanelSC(ui.showShell));
        }
        
        #region classes
        /// <summary>
        /// Payload shapes for this component's calls. JsonProperty names the JSON key, which
        /// differs from the field name for keys such as openBrowser, show_bool and gate_type.
        /// </summary>
        private class goBack : SiteToUnityCall
        {
        }
        
        private class goLogin : SiteToUnityCall
        {
        }
        
        private class printFileFromURL : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("imageUrl")]
            public string imageUrl;
        }
        
        private class displayAgeGateWithNavTo : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("url")]
            public string url;
            
            [Newtonsoft.Json.JsonProperty("openBrowser")]
            public bool openInBrowser;
        }
        
        private class displayAgeGate : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("callback")]
            public string callback;
            
            [Newtonsoft.Json.JsonProperty("gate_type")]
            public string gate_type;
        }
        
        private class showKeyboard : SiteToUnityCall
        {
        }
        
        private class showKeyboardWithOffset : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("yPosition")]
			public int yPosition;
        }
        
        private class hideKeyboard : SiteToUnityCall
        {
        }
        
        private class showSpinner : SiteToUnityCall
        {
        }
        
        private class hideSpinner : SiteToUnityCall
        {
        }
        
        private class saveFileFromURL : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("imageURL")]
            public string imageURL;
        }
        
        private class cleanCache : SiteToUnityCall
        {
        }
        
        private class clearAllCookies : SiteToUnityCall
        {
        }
        
        private class clearCookie : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("cookieName")]
            public string cookieName;
        }
        
        private class refreshWebView : SiteToUnityCall
        {
        }
        
        private class openUrlInBrowser : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("url")]
            public string url;
        }
        
        private class openUrlInApp : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("url")]
            public string url;
            
            [Newtonsoft.Json.JsonProperty("fullScreen")]
            public string fullScreen;
        }
        
        private class showShellEvent : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("show_bool")]
            public bool showShell;
        }
        
        private class printCertificate : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("certificateUrl")]
            public string certificateUrl;
        }
        #endregion
    }
}
