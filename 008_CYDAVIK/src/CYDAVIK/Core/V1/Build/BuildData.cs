/*
 * Holds a project name and a list of scene names, which Json.NET maps to the "projectName" and
 * "scenes" keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Core.V1.Build
{
    public class BuildData
    {
        [JsonProperty("projectName")]
        public string m_projectName = string.Empty;

        [JsonProperty("scenes")]
        public List<string> m_scenes = new List<string>();

        public void Initialize(string projectName, List<string> scenes = null)
        {
            m_projectName = projectName;
            // A null list keeps the current one. A given list is stored by reference, so AddScene
            // also changes the caller's list.
            if (scenes != null)
            {
                m_scenes = scenes;
            }
        }

        public void AddScene(string sceneName)
        {
            // Duplicate names are logged and ignored, so each scene appears once.
            if (m_scenes.Contains(sceneName))
            {
                Debug.LogError("Already contains scene '" + sceneName + "'");
                return;
            }

            m_scenes.Add(sceneName);
        }
    }
}
