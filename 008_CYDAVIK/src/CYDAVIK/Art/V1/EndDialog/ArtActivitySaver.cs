/*
 * Keeps the merged drawing texture and uploads it to the server. Merging runs as a
 * MergeAllLayersDownIC through Facade with no callback, so the result returns as a
 * MergeAllLayersDownOC to HandleOC, which stores the texture. Uploads encode that texture as a JPG
 * named by a millisecond timestamp; by default the reply goes to OnApiRequestComplete, which
 * raises ArtSaved. A single instance is located by its GameObject name, so Create and Find depend
 * on the same container name.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.EndDialog
{
    /// <summary>
    /// Utility component placed in the hierarchy of drawing scenes, so that anything doodle related
    /// can have access to the merged drawing texture, convert it to an image and save it to the server.
    /// </summary>
    public class ArtActivitySaver : MonoBehaviour, IMonoListener<MergeAllLayersDownOC>
    {
        const string PREFAB_NAME = "ArtArtivitySaver";
        const string CONTAINER_NAME = "ArtArtivitySaver";

        /// <summary>
        /// Extension appended to the timestamp to build the uploaded file name.
        /// </summary>
        static string m_formatImage = ".jpg";

        /// <summary>
        /// Null until the first merge finishes, and IsArtReady reports exactly this.
        /// </summary>
        Texture2D m_pic;

        public static ArtActivitySaver Create(Transform parent)
        {
            GameObject gameObjInstance = new GameObject();
            gameObjInstance.AddComponent<ArtActivitySaver>();

            gameObjInstance.transform.SetParent(parent, false);
            // The name must match the one Find searches for, or each lookup would create another
            // saver.
            gameObjInstance.name = CONTAINER_NAME;
            ArtActivitySaver instance = gameObjInstance.GetComponent<ArtActivitySaver>();
            return instance;
        }

        /// <summary>
        /// GameObject.Find matches by name and returns only active objects, so an inactive
        /// container yields null.
        /// </summary>
        public static ArtActivitySaver Find()
        {
            GameObject container = GameObject.Find(CONTAINER_NAME);

            ArtActivitySaver instance = null;

            if(container != null)
            {
                instance = container.GetComponent<ArtActivitySaver>();
            }

            return instance;
        }        

        #region "For NEW WebServices: User Art"

        /// <summary>
        /// The indicator is switched off again in HandleOC once the merged layer returns.
        /// </summary>
        public void SaveArtActivityToTexture()
        {
            SetActivityIndicator(true);

            Facade.instance.Run(new MergeAllLayersDownIC());
        }

        // sent the merge layerto here
        virtual public float HandleOC(MergeAllLayersDownOC command)
        {
            // Later merges replace the stored texture with the newest result.
            m_pic = command.mergedLayer.texture;
            SetActivityIndicator(false);
            Debug.Log("Done merging layers!");
            return 0;
        }

        public delegate void ArtSavedDelegate(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload);

        public event ArtSavedDelegate ArtSaved;

        public void SaveArtActivityToServer(Action<CYDAVIKWebServicesResponse<UserArtSavedPayload>> onComplete = null)
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Milliseconds since the Unix epoch give each upload a distinct name; for example,
            // 123456789 ms gives "123456789.jpg".
            String timestamp = ((long)(System.DateTime.UtcNow.ToUniversalTime() - epochStart).TotalMilliseconds).ToString();
            String timestampedFileName = timestamp + m_formatImage;
            // Wraps the file name as a one-element JSON array string, for example
            // ["123456789.jpg"].
            string argTimestampedFileName = "[\"" + timestampedFileName + "\"]";
            Dictionary<string,string> fields = new Dictionary<string, string>();
            fields["arguments"] = argTimestampedFileName;

            // A caller-supplied callback replaces OnApiRequestComplete, and in that case ArtSaved
            // is not raised by this class.
            if (onComplete == null)
            {
                onComplete = OnApiRequestComplete;
            }
            // Encodes m_pic at call time, so the merge must have finished first; callers check
            // IsArtReady before calling.
            WebClientBridge.Instance.SendRequest( "save_user_art", "userart", timestampedFileName, m_pic.EncodeToJPG(), fields, onComplete);
            Debug.Log("In saveArtActivityToServer");
        }

        public bool IsArtReady() { return m_pic != null; }

        public Texture2D GetArt() { return m_pic; }

        void OnApiRequestComplete(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload)
        {
            // A null payload logs, hides the indicator and returns without raising ArtSaved. A
            // payload with m_success false is still passed on, so subscribers can show a failure
            // message.
            if (payload == null || payload.m_success == false)
            {
                Debug.LogError("SaveArtToServer Failed!");
                if (payload == null)
                {
                    SetActivityIndicator(false);
                    return;
                }
            }

            if (ArtSaved != null)
            {
                ArtSaved(payload);
            }

            SetActivityIndicator(false);
        }

        void SetActivityIndicator(bool isActive)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(isActive, null);
        }
        #endregion
    }
}
