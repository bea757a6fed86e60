/*
 * Defines the JSON payloads that deep links carry. The base class names its action after the
 * runtime class so the receiver can dispatch on that name.
 */
using System.Collections.Generic;

namespace CYDAVIK.Deeplink.V1
{
    [System.Serializable]
    public class DeeplinkMessage
    {
        /// <summary>
        /// Fields are written under their own names, and the public getters are excluded, so each
        /// value appears only once in the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(nameof(customParams))]
        protected Dictionary<string, string> customParams;
        [Newtonsoft.Json.JsonProperty(nameof(actionName))]
        protected string actionName;

        [Newtonsoft.Json.JsonProperty(nameof(isOutsidePaywall))]
        protected bool isOutsidePaywall;

        public DeeplinkMessage()
        {
            // For a LoadSceneDeeplinkMessage this yields LoadSceneDeeplinkMessage, the name the
            // receiver matches.
            actionName = GetType().Name;
        }

        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, string> CustomParams { get { return customParams; } }
        [Newtonsoft.Json.JsonIgnore]
        public string ActionName { get { return actionName; } }
        [Newtonsoft.Json.JsonIgnore]
        public bool IsOutsidePaywall{ get { return isOutsidePaywall; } }
    }
    
    [System.Serializable]
    public class LoadSceneDeeplinkMessage : DeeplinkMessage
    {
        [Newtonsoft.Json.JsonProperty(nameof(sceneToLoad))]
        public string sceneToLoad;
        
        public LoadSceneDeeplinkMessage(string sceneToLoadInput, bool loadOutsidePaywall = false)
        {
            sceneToLoad = sceneToLoadInput;
            // Setting isOutsidePaywall lets the receiver run this load before login or before the
            // hub scene is reached.
            isOutsidePaywall = loadOutsidePaywall;
        }
    }
    
    [System.Serializable]
    public class LoadCurriculumViewDeeplinkMessage : DeeplinkMessage
    {
        /// <summary>
        /// Serialized under the keys cid and categoryID; categoryID defaults to null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cid")]
        public string cid;
        [Newtonsoft.Json.JsonProperty("categoryID")]
        public string categoryID;
        
        public LoadCurriculumViewDeeplinkMessage(string inCid, string inCategoryID = null)
        {
            cid = inCid;
            categoryID = inCategoryID;
        }
    }
}
