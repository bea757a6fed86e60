using CYDAVIK.Core.Synapse.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeepLinkMessagesGeneric : MonoBehaviour
{
    #region ios-long-press-preview-messages
    [Serializable]
    public class BaseMessage
    {
        [JsonProperty("actionName")]
        protected string actionName;
        [JsonProperty("customParams")]
        protected Dictionary<string, string> customParams = new Dictionary<string, string>();
        public BaseMessage()
        {
            // The default action name is the runtime type name, so a LoadSceneMessage built in
            // code routes as "LoadSceneMessage" unless the JSON carries another actionName.
            actionName=GetType().Name;
        }
        /**
       * Returns the custom params dictionary that should have been set by the Deserializer.
       */
        public Dictionary<string, string> m_CustomParams()
        {
            return customParams;
        }

        /**
        * Returns the action name  that should have been set by the Deserializer.
        */
        public string m_ActionName()
        {
            return actionName;
        }

    }
    [Serializable]
    public class LoadSceneMessage : BaseMessage
    {
        [JsonProperty("sceneToLoad")]
        public string sceneToLoad;

        public LoadSceneMessage(string sceneToLoadInput)
        {
            sceneToLoad = sceneToLoadInput;
        }
    }
    #endregion
    /**
     * Generic Message routing method that's intended to be called via both deeplink and notification tap routes.
     */
   public void RouteMessageAction(BaseMessage baseMessage, string originJsonObject)
    {
        
        // A JSON "actionName": null overwrites the constructor default, which is why a null name
        // is possible here.
        if (baseMessage.m_ActionName() != null)
        {
            switch (baseMessage.m_ActionName())
            {
                // The raw JSON is passed on rather than the base message, because the base type
                // does not hold sceneToLoad.
                case "LoadSceneMessage":
                    LoadScene(originJsonObject);

                    break;
                // Unknown action names are ignored without logging.
                default:
                    break;
            }
        }
        else
        {
            Debug.LogError("DeepLinkMessagesGeneric:  Message dictionary has no action name.");

        }
    }
    /**
* Deserializes the scene message and requests navigation to its scene.
*/
    void LoadScene(string originJsonObject)
    {

        // Json.NET builds the message through its single constructor, matching the sceneToLoad
        // parameter to the JSON property by name.
        LoadSceneMessage loadSceneMessage = JsonConvert.DeserializeObject<LoadSceneMessage>(originJsonObject);
        string sceneToLoad= loadSceneMessage.sceneToLoad;
        Transmitter.instance.Send(new NavigationEventRequestedSC(sceneToLoad, null, false));

    }
}
