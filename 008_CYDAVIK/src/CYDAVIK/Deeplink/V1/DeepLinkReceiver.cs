/*
 * Receives incoming deep link strings and holds them back until the user has session data and has
 * reached the hub scene, unless a message is marked as allowed outside the paywall.
 * OnDeepLinkMessage stores a message and tries it at once. CheckForQueuedMessageOnThisScene,
 * called with a scene name, marks the hub as reached and replays the stored message. A logout
 * resets the hub flag, so later messages wait for the hub again. Routing first offers the raw
 * string to subclasses through TryParseAppSpecificMessage, then handles scene-load messages by
 * sending a navigation request.
 */
using UnityEngine;

namespace CYDAVIK.Deeplink.V1
{
    public class DeepLinkReceiver : MonoBehaviour
    {
        public static DeepLinkReceiver Instance { get; private set; }

        /// <summary>
        /// The scene whose arrival lets queued messages run; it is compared exactly with the name
        /// passed to CheckForQueuedMessageOnThisScene.
        /// </summary>
        [SerializeField] protected string hubScene = "StudentHomepageMain";

        private bool isHubSceneReached = false;
        /// <summary>
        /// Holds the last received raw message until it is routed; a newer message replaces an
        /// older unrouted one.
        /// </summary>
        private string queuedAction = null;

        public virtual void Awake()
        {
            // Only the first receiver is kept; Destroy(this) removes just this component from a
            // duplicate.
            if(Instance != null)
            {
                Debug.LogError("DeepLinkReceiver: Instance already exists. Deleting redundant script-object.");
                Destroy(this);
                return;
            }

            Instance = this;
            Core.Synapse.V1.Transmitter.instance.AddListener<AppSession.V1.LogoutSC>( HandleSC );
        }

        void OnDestroy()
        {
            Core.Synapse.V1.Transmitter.instance.RemoveListener<AppSession.V1.LogoutSC>( HandleSC );
        }

        public void HandleSC( AppSession.V1.LogoutSC command)
        {
            isHubSceneReached = false;
        }
        
        public void CheckForQueuedMessageOnThisScene(string currentSceneName)
        {
            if (currentSceneName != hubScene)
            {
                return;
            }

            isHubSceneReached = true;

            // Without session data, the message stays queued for a later visit to the hub.
            if (!AppSession.V1.AppSessionManager.instance.HasSessionDataInPlayerPrefs() || string.IsNullOrEmpty(queuedAction))
            {
                return;
            }

            ParseMessage(queuedAction);
        }

        public void OnDeepLinkMessage(string message)
        {
            queuedAction = message;
            ParseMessage(queuedAction);
        }
        
        private bool HasUserPassedPaywallAndHubScene()
        {
            return AppSession.V1.AppSessionManager.instance.HasSessionDataInPlayerPrefs() && isHubSceneReached;
        }

        private void ParseMessage(string messageJSON)
        {
            // Subclasses get the raw, still escaped string first, and only once both conditions
            // are met.
            if (HasUserPassedPaywallAndHubScene())
            {
                if (TryParseAppSpecificMessage(messageJSON))
                {
                    //If we successfully parsed an app-specific message, we should bail out of this process.
                    return;
                }

                Debug.Log("Cannot parse userZoom message");
            }

            messageJSON    = WWW.UnEscapeURL(messageJSON);
            int jsonIndex  = messageJSON.IndexOf("?",  System.StringComparison.OrdinalIgnoreCase);
            if (jsonIndex < 0)
            {
                Debug.LogError("DeepLinkReceiver: DeepLink message improperly formatted. Not parsing it.");
                return;
            }
            string jsonObject   = messageJSON.Substring(jsonIndex + 1, messageJSON.Length - (jsonIndex + 1));

            // Reading into the base type is enough to get the action name and the paywall flag;
            // the concrete type is read again from the same JSON when the message is routed.
            var deserializedMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<DeeplinkMessage>(jsonObject);

            if(string.IsNullOrEmpty(deserializedMessage.ActionName))
            {
                Debug.LogError("DeepLinkReceiver: Deeplink message has no main action name.");
                return;
            }

            if (!HasUserPassedPaywallAndHubScene() )
            {
                // Messages marked outside the paywall run now and leave the queue; all others stay
                // in queuedAction for CheckForQueuedMessageOnThisScene.
                bool canRouteMessageOutsidePaywall = deserializedMessage.IsOutsidePaywall;
                if (canRouteMessageOutsidePaywall)
                {
                    queuedAction = null;
                    RouteMessageAction( deserializedMessage, jsonObject);
                    return;
                }

                Debug.LogWarning("DeepLinkReceiver: User is not logged in, or hub scene not reached. Queueing the action to be parsed for later.");
                return;
            }

            // Clearing the queue before routing keeps a later hub visit from running the same
            // message again.
            queuedAction = null;
            RouteMessageAction( deserializedMessage, jsonObject);
        }

        protected virtual bool TryParseAppSpecificMessage(string messageJSON)
        {
            //If we successfully parse an app-specific message, then return early
            //This code block is a simple scratch pad if you want to handle more messaging actions.
            //Use deserializeObject::ActionName to determine whether this message parser has the
            //handled message actions used to actually perform the instructions set forth by the deeplink executor.
            return false;
        }

        public virtual void RouteMessageAction(DeeplinkMessage baseMessage, string originalJson)
        {
            AttemptToRouteUsingCoreDeeplinkTypes(baseMessage, originalJson);
        }

        protected bool AttemptToRouteUsingCoreDeeplinkTypes( DeeplinkMessage baseMessage, string originalJson)
        {
            if(string.IsNullOrEmpty(baseMessage.ActionName))
            {
                Debug.LogError("DeepLinkStructures:  Message has no action name.");
                // A missing action name counts as handled, so no further routing is tried.
                return true;
            }

            // Action names are the message class names set by DeeplinkMessage's constructor, so
            // each case must use nameof of the matching class; unmatched names return false.
            switch( baseMessage.ActionName )
            {
                case nameof(LoadSceneDeeplinkMessage):
                    LoadScene(originalJson);
                    return true;
                default:
                    break;
            }
            return false;
        }

        private void LoadScene(string originJsonObject)
        {
            // The full JSON is read again as LoadSceneDeeplinkMessage to reach sceneToLoad.
            LoadSceneDeeplinkMessage message = Newtonsoft.Json.JsonConvert.DeserializeObject<LoadSceneDeeplinkMessage>(originJsonObject);
            string sceneName = message.sceneToLoad;
            Core.Synapse.V1.Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(sceneName, null) );
        }
    }
}
