/*
 * Collects rotation keys from the IRotationModule instances registered through AddModule and sends
 * them to the web service. It then merges the returned scene mappings and blacklists with each
 * module's local ones and pushes the result to UnityWebviewController, SceneMapper and
 * SceneChecker. ValidatedSessionSC and LoginSuccessSC run the full chain FetchRotationKeys,
 * FetchSceneRotations, OnRotationsReturned, UpdateMapping. InitializeRotationHandlerSC goes
 * straight to UpdateMapping with empty server data. Every path that reaches UpdateMapping ends by
 * sending RotationsUpdatedSC, and a module's keys and local data count only if it was added before
 * that path runs.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Rotations.V1.Interfaces;
using CYDAVIK.Core.Rotations.V1.Payloads;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.AppSession.V1;

namespace CYDAVIK.Core.Rotations.V1.Core
{
    public class RotationHandler : MonoBehaviour
    {

        /// <summary>
        /// Endpoint name passed to ApiRequestWithEndpoint; the request arguments are built in
        /// FetchSceneRotations.
        /// </summary>
        private const string API_ROTATION_SCENES_ENDPOINT = "store_get";
        /// <summary>
        /// Set by the first instance to run Awake; a later instance logs an error and returns
        /// before assigning it or creating its own collections.
        /// </summary>
        public static RotationHandler instance { get; private set; }

        /// <summary>
        /// Rebuilt on every fetch and keyed by RotationKeyData.m_key, so two modules returning the
        /// same key leave only the later one.
        /// </summary>
        private Dictionary<string, RotationKeyData> m_keyMap;
        /// <summary>
        /// Queried in list order, so in UpdateMapping a later module's local remapping replaces an
        /// earlier module's value for the same scene.
        /// </summary>
        private List<IRotationModule> m_modules;

        void Awake()
        {
            if (instance != null)
            {
                Debug.LogError("SceneRotationHandler duplication!");
                return;
            }

            instance = this;

            m_keyMap = new Dictionary<string, RotationKeyData>();
            m_modules = new List<IRotationModule>();
        }

        void Start()
        {
            Initialize();
        }

        void OnDestroy()
        {
            CleanUp();
        }

        /// <summary>
        /// Runs from Start and is undone by CleanUp from OnDestroy; the type argument selects which
        /// HandleSC overload receives each command.
        /// </summary>
        protected virtual void Initialize()
        {
            Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
            Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
            Transmitter.instance.AddListener<InitializeRotationHandlerSC>(HandleSC);
        }

        protected virtual void CleanUp()
        {
            Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
            Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
            Transmitter.instance.RemoveListener<InitializeRotationHandlerSC>(HandleSC);
        }

        /// <summary>
        /// Applies only the module-local remappings and blacklists without any server request, and
        /// RotationsUpdatedSC is still sent.
        /// </summary>
        public void HandleSC(InitializeRotationHandlerSC command)
        {
            try
            {
                UpdateMapping(new Dictionary<string, string>(), new HashSet<string>());
            }
            catch(System.Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Both session events run the full fetch; exceptions are logged here and not rethrown.
        /// </summary>
        public void HandleSC(ValidatedSessionSC command)
        {
            try
            {
                FetchRotationKeys();
            }
            catch(System.Exception e) { Debug.LogException(e); }
        }

        public void HandleSC(LoginSuccessSC command)
        {
            try
            {
                FetchRotationKeys();
            }
            catch(System.Exception e) { Debug.LogException(e); }
        }

        protected virtual void FetchRotationKeys()
        {
            //Gets the scene rotation key from any rotation module
            m_keyMap.Clear();
            for(int i = 0; i < m_modules.Count; i++)
            {
                RotationKeyData key = m_modules[i].GetRotationKey();
                if (key != null)
                {
                    m_keyMap[key.m_key] = key;
                }
            }

            FetchSceneRotations();
        }


        protected virtual void FetchSceneRotations()
        {
            // With no keys the request is skipped, but local data is still applied so
            // RotationsUpdatedSC goes out either way.
            if(m_keyMap.Count == 0)
            {
                Debug.Log("<color=yellow>Cannot apply rotations, there are no rotation keys</color>");
                UpdateMapping(new Dictionary<string, string>(), new HashSet<string>());
                return;
            }

            List<string> apiKeys = new List<string>();
            foreach(RotationKeyData keyData in m_keyMap.Values)
            {
                string apiKey = keyData.GetAPIKey().ToUpper();
                apiKeys.Add(apiKey);
            }

            // Builds a JSON array of the platform value and the key list; for platform P and keys
            // K1 and K2 the value is ["P",["K1","K2"]].
            string arguments = string.Format("[\"{0}\",{1}]", CYDAVIK.Core.V1.AppData.AppData.Platform, JsonConvert.SerializeObject(apiKeys));
            Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    {"arguments", arguments }
                };

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Dictionary<string, RotationMappingData>>>(API_ROTATION_SCENES_ENDPOINT, parameters, OnRotationsReturned, OnFailure);
        }

        /// <summary>
        /// Only logs: unlike the failure branches in OnRotationsReturned it does not call
        /// UpdateMapping, so nothing is pushed and no RotationsUpdatedSC is sent.
        /// </summary>
        protected virtual void OnFailure()
        {
            Debug.LogError("RotationHandler: Failed to retrieve rotations from api endpoint");
        }

        protected virtual void OnRotationsReturned(CYDAVIKWebServicesResponse<Dictionary<string, RotationMappingData>> result)
        {
            if (result == null || !result.m_success)
            {
                Debug.LogError("Failed to retrieve rotation mapping data.");
                UpdateMapping(
                    new Dictionary<string, string>(),
                    new HashSet<string>()
                );
                return;
            }

            if (result.m_payload == null || result.m_payload.Count == 0)
            {
                Debug.LogWarning("Unable to update scene mapping, no RotationMappingData was found");
                UpdateMapping(
                    new Dictionary<string, string>(),
                    new HashSet<string>()
                );
                return;
            }

            Dictionary<string, string> sceneMapping = new Dictionary<string, string>();
            HashSet<string> blacklist = new HashSet<string>();

            // Merges every non-null payload entry; where two entries map the same scene, the one
            // enumerated later wins, and blacklists are unioned.
            foreach (KeyValuePair<string, RotationMappingData> kvp in result.m_payload)
            {
                if (kvp.Value == null)
                    continue;

                CombineDictionaries(ref sceneMapping, kvp.Value.m_sceneMapping);
                CombineSets(ref blacklist, kvp.Value.m_blacklist);
            }

            UpdateMapping(sceneMapping, blacklist);
        }

        /// <summary>
        /// Module-local entries are merged after the server ones, so a local value replaces a
        /// server value for the same scene: server A to B plus local A to C sends A to C.
        /// </summary>
        private void UpdateMapping(Dictionary<string, string> completedRemapping, HashSet<string> completedBlacklist)
        {
            for (int i = 0; i < m_modules.Count; i++)
            {
                Dictionary<string, string> localRemapping = m_modules[i].GetLocalRemapping();
                CombineDictionaries(ref completedRemapping, localRemapping);

                List<string> localBlacklist = m_modules[i].GetLocalBlacklist();
                CombineSets(ref completedBlacklist, localBlacklist);
            }

            UnityWebviewController.instance.RemapSceneMapping(completedRemapping);
            SceneMapper.instance.RemapSceneMapping(completedRemapping);
            SceneChecker.instance.RemapBlacklist(completedBlacklist);

            Transmitter.instance.Send(new RotationsUpdatedSC());
        }

        /// <summary>
        /// Copies every pair into copyTo, overwriting existing keys; ref lets a null target be
        /// replaced by a new dictionary, while a null source only logs a warning.
        /// </summary>
        protected void CombineDictionaries(ref Dictionary<string, string> copyTo, Dictionary<string, string> copyFrom)
        {
            if (copyFrom == null)
            {
                Debug.LogWarning("Cannot combine a null dictionary");
                return;
            }

            if (copyTo == null)
            {
                copyTo = new Dictionary<string, string>();
            }

            foreach (KeyValuePair<string, string> kvp in copyFrom)
            {
                copyTo[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// Adds each string from copyFrom that copyTo lacks; as in CombineDictionaries, a null
        /// target is replaced and a null source only logs.
        /// </summary>
        protected void CombineSets(ref HashSet<string> copyTo, List<string> copyFrom)
        {
            if (copyFrom == null)
            {
                Debug.LogWarning("Cannot combine a null set");
                return;
            }

            if (copyTo == null)
            {
                copyTo = new HashSet<string>();
            }

            foreach(string str in copyFrom)
            {
                if (!copyTo.Contains(str))
                {
                    copyTo.Add(str);
                }
            }
        }

        /// <summary>
        /// Creates the list if needed and does not check for duplicates, so a module added twice is
        /// queried twice per fetch.
        /// </summary>
        public void AddModule(IRotationModule module)
        {
            if (m_modules == null)
            {
                m_modules = new List<IRotationModule>();
            }

            m_modules.Add(module);
        }

        public void RemoveModule(IRotationModule module)
        {
            m_modules.Remove(module);
        }
    }
}
