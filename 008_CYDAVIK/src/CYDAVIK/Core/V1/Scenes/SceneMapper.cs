/*
 * Turns navigation targets into concrete scene names or webview paths, using a table loaded from
 * the Resources JSON "Config/SceneMapping". Map tries three things in order: a direct table entry,
 * a Unity scene in the build, and finally URL-like strings. For URL-like strings, the query is
 * copied into the command's parameters and the path is looked up again, with optional section
 * wildcards registered through AddToSectionedUrls. Matched values can carry "%key:value" suffixes,
 * which ParseScene turns into parameters. RemapSceneMapping reloads the file before applying
 * overrides, so successive remappings never pile up.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Text.RegularExpressions;

namespace CYDAVIK.Core.V1.Scenes
{

    public class SceneMapper : MonoBehaviour
    {
        private const string SCENES_MAP_PATH = "Config/SceneMapping";
        /// <summary>
        /// Values may carry "%key:value" suffixes, which ParseScene splits off.
        /// </summary>
        private Dictionary<string, string> m_scenesMap = new Dictionary<string, string>();
        /// <summary>
        /// Maps a path prefix to the number of trailing segments to drop before the wildcard lookup
        /// in Map.
        /// </summary>
        private Dictionary<string, int> m_sectionedUrls = new Dictionary<string, int>();
        public static SceneMapper instance { get; private set; }

        /// <summary>
        /// Loads the table at once, so GetMappedValue and Map work as soon as Awake has run.
        /// </summary>
        void Awake()
        {
            instance = this;
            LoadSceneMapping();
        }

        /// <summary>
        /// A missing asset leaves an empty table and logs a warning. Otherwise the table is
        /// replaced wholesale by the file's "scenes" object.
        /// </summary>
        void LoadSceneMapping()
        {
            m_scenesMap = new Dictionary<string, string>();
            TextAsset mappingText = Resources.Load(SCENES_MAP_PATH) as TextAsset;

            if (mappingText == null)
            {
                Debug.LogWarning("No json file for scenes was found.");
            }
            else
            {
                ScenesContainer scenesContainer = JsonConvert.DeserializeObject<ScenesContainer>(mappingText.text);
                m_scenesMap = scenesContainer.scenes;
            }
        }

        /// <summary>
        /// Each call starts again from the file's contents. A null or empty target value removes
        /// its key instead of mapping it.
        /// </summary>
        public void RemapSceneMapping(Dictionary<string, string> remapping)
        {
            //Reset
            LoadSceneMapping();
            List<string> keysToRemap = new List<string>(remapping.Keys);
            for (int i = 0, j = keysToRemap.Count; i < j; i++)
            {
                string keyIn = keysToRemap[i];
                string keyOut = remapping[keyIn];
                if (string.IsNullOrEmpty(keyOut))
                {
                    if (m_scenesMap.ContainsKey(keyIn))
                    {
                        m_scenesMap.Remove(keyIn);
                    }
                }
                else
                {
                    m_scenesMap[keyIn] = keyOut;
                }
            }
        }

        public bool IsURLInMap(string url)
        {
            bool isInMap = m_scenesMap.ContainsKey(url);
            return isInMap;
        }
        /// <summary>
        /// Falls back to the input itself when no entry exists, so callers always get a name back.
        /// </summary>
        public string GetMappedValue(string sceneName)
        {
            if(!m_scenesMap.ContainsKey(sceneName))
            {
                return sceneName;
            }

            return m_scenesMap[sceneName];
        }

        /// <summary>
        /// Rewrites the command in place. The order of the checks sets precedence, so a table entry
        /// wins over a Unity scene of the same name.
        /// </summary>
        public SceneType Map(ref NavigationEventRequestedSC command)
        {
            if (m_scenesMap.ContainsKey(command.m_scene))
            {
                command.m_scene = m_scenesMap[command.m_scene];
                ParseScene(ref command);
                return SceneType.MAPPED;
            }
            else if(Application.CanStreamedLevelBeLoaded(command.m_scene))
            {
                ParseScene(ref command);
                return SceneType.UNITY;
            }
            else if(command.m_scene.Contains("html5") || command.m_scene.Contains("http") ||
                (command.m_scene.Count() > 0 && command.m_scene[0] == '/'))
            {
                // Strings containing "html5" or "http", or starting with '/', are treated as URLs.
                // Each "key=value" pair in the query is copied into m_parameters, overwriting
                // existing keys, and pairs without '=' are skipped.
                string[] splits = command.m_scene.Split('?');
                if (splits.Length > 1)
                {
                    string[] parameters = splits[1].Split('&');
                    foreach (string parameter in parameters)
                    {
                        string[] paramSplits = parameter.Split('=');

                        //Only the first value of a CID list is kept.
                        if (paramSplits.Length > 1)
                        {
                            // For a "cid" key in any case, only the text before the first comma is
                            // kept; "cid=12,34" stores "12".
                            if (paramSplits[0].ToLower().Equals("cid"))
                            {
                                string[] newSplit = paramSplits[1].Split(',');
                                paramSplits[1] = newSplit[0];
                            }
                            if (command.m_parameters == null)
                            {
                                command.m_parameters = new Dictionary<string, string>();
                            }

                            command.m_parameters[paramSplits[0]] = paramSplits[1];
                        }
                    }
                }

                //Strips scheme and host from the URL
                string toCheck = splits[0];
                if (command.m_scene.Contains("http"))
                {
                    // The pattern removes "http" through the first dot and the rest of the host up
                    // to the next slash, leaving only the path, which starts with '/'.
                    toCheck = Regex.Replace(toCheck, "^http[^\\.]*\\.[^\\/]*", string.Empty, RegexOptions.IgnoreCase);
                }
                else if(command.m_scene.StartsWith("html5"))
                {
                    // "html5" strings get a leading '/' so they look like paths.
                    toCheck = "/" + toCheck;
                }

                string unsectionedPath = toCheck;
                foreach(KeyValuePair<string, int> section in m_sectionedUrls)
                {
                    if(m_scenesMap.ContainsKey(section.Key + "/*"))
                    {
                        if(toCheck.StartsWith(section.Key))
                        {
                            string[] secSplits = toCheck.Split('/');
                            toCheck = string.Empty;
                            for (int i = 0; i < (secSplits.Length - section.Value); i++)
                            {
                                toCheck += secSplits[i];
                                if(i < (secSplits.Length - (section.Value + 1)))
                                {
                                    toCheck += "/";
                                }
                            }
                            toCheck += "/*";
                            break;
                        }
                    }
                }

                if (m_scenesMap.ContainsKey(toCheck))
                {
                    command.m_scene = m_scenesMap[toCheck];
                    ParseScene(ref command);
                    return SceneType.URL;
                }

                // Without a table hit, a path starting with '/' is passed on as it is, with its
                // original query, and SceneLoader sends it to the webview. Anything else ends as
                // UNKNOWN.
                toCheck = unsectionedPath;
                if (toCheck.StartsWith("/"))
                {
                    if(splits.Length > 1)
                    {
                        command.m_scene = toCheck + "?" + splits[1];
                    }
                    else
                    {
                        command.m_scene = toCheck;
                    }
                    return SceneType.URL;
                }
            }

            return SceneType.UNKNOWN;
        }
        /// <summary>
        /// "Home%tab:news%id:7" becomes scene "Home" with parameters tab=news and id=7. Segments
        /// without ':' are logged and skipped, and any text after a second ':' is dropped.
        /// </summary>
        private void ParseScene(ref NavigationEventRequestedSC command)
        {
            if (command.m_scene.Contains("%"))
            {
                string[] splits = command.m_scene.Split('%');
                command.m_scene = splits[0];
                List<string> parameters = splits.ToList();
                parameters.RemoveAt(0);

                foreach (string parameter in parameters)
                {
                    splits = parameter.Split(':');
                    if (splits.Length < 2)
                    {
                        Debug.LogErrorFormat("Improperly formatted parameter {0}\n" +
                                    "Parameters in scene-mapping must be key value pairs.",
                            parameter);
                        continue;
                    }

                    if(command.m_parameters == null)
                    {
                        command.m_parameters = new Dictionary<string, string>();
                    }

                    command.m_parameters[splits[0]] = splits[1];
                }
            }
        }
        /// <summary>
        /// Skips null or empty keys with a warning. A key that is already present makes
        /// Dictionary.Add throw, so each prefix can be registered only once.
        /// </summary>
        public void AddToSectionedUrls(Dictionary<string, int> inUrls)
        {
            if (inUrls == null)
            {
                Debug.LogError("List of sectioned-urls to be entered cannot be null.");
                return;
            }

            if (m_sectionedUrls == null)
            {
                m_sectionedUrls = new Dictionary<string, int>();
            }

            foreach (KeyValuePair<string, int> kvp in inUrls)
            {
                if (string.IsNullOrEmpty(kvp.Key))
                {
                    Debug.LogWarning("Invalid url KVP attempted to add to sectioned urls.");
                    continue;
                }

                m_sectionedUrls.Add(kvp.Key, kvp.Value);
            }
        }
    }

    //MODEL
    public class ScenesContainer
    {
        /// <summary>
        /// JSON model: the "scenes" object maps names to their targets.
        /// </summary>
        [JsonProperty("scenes")]
        public Dictionary<string, string> scenes = new Dictionary<string, string>();
    }
}
