/*
 * Decides whether a scene may be entered. On CheckSceneSC it runs Check and sends SceneVerifiedSC
 * only when entry is permitted; a refusal sends nothing. A scene is refused when its name or its
 * mapped name is blacklisted, or when any rule registered under its exact name returns false.
 * Rules live in a static dictionary, so AddChecker works before any instance exists and rules
 * outlive instances. The blacklist belongs to the instance and is set through RemapBlacklist.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    public class SceneChecker : MonoBehaviour
    {
        public static SceneChecker instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Rules are keyed by scene name, with a list per key so that several rules can guard one
        /// scene.
        /// </summary>
        protected static Dictionary<string, List<Func<bool>>> m_check = new Dictionary<string, List<Func<bool>>>();

        /// <summary>
        /// Stays null until RemapBlacklist is called; null means nothing is blacklisted.
        /// </summary>
        protected HashSet<string> _blacklist;

        protected virtual void Awake()
        {
            // The most recent Awake replaces any earlier instance.
            instance = this;
            Transmitter.instance.AddListener<CheckSceneSC>(HandleSC);
        }

        public virtual bool Check(NavigationEventRequestedSC parameters)
        {
            return Check(parameters.m_scene);
        }

        public virtual bool Check(string sceneName)
        {
            bool isScenePermitted = true;

            // The blacklist is checked first, so rules are not run for a blacklisted scene.
            if (IsBlacklisted(sceneName)) {
                return false;
            }

            if (m_check.ContainsKey(sceneName))
            {
                // Every rule runs even after one fails, so rules with side effects still fire;
                // results true, false, true give false, with all three invoked.
                foreach (Func<bool> func in m_check[sceneName])
                {
                    bool rule = func();
                    if (rule == false)
                    {
                        isScenePermitted = false;
                    }
                }
            }

            return isScenePermitted;
        }

        public static void AddChecker(string key, Func<bool> checker)
        {
            // An empty key or a null checker is ignored with a warning.
            if (string.IsNullOrEmpty(key) || checker == null)
            {
                Debug.LogWarning("Adding invalid Checker to SceneChecker: " + key);
                return;
            }

            // Duplicates are appended, so the same delegate added twice runs twice.
            if (m_check.ContainsKey(key))
            {
                Debug.LogWarning("Multiple SceneCheckers for " + key + ", may have unexpected results");
                m_check[key].Add(checker);
            }
            else
            {
                List<Func<bool>> funcList = new List<Func<bool>>();
                funcList.Add(checker);
                m_check.Add(key, funcList);
            }
        }

        protected virtual bool MayEnterScene(NavigationEventRequestedSC command)
        {
            return true;
        }

        public virtual void HandleSC(CheckSceneSC sc)
        {
            if (Check(sc.command))
            {
                Transmitter.instance.Send(new SceneVerifiedSC(sc.command, true));
            }
        }

        void OnDestroy()
        {
            Transmitter.instance.RemoveListener<CheckSceneSC>(HandleSC);
            // The static instance is cleared only if it still points here, so a newer instance is
            // kept.
            if (instance == this)
            {
                instance = null;
            }
        }

        public void RemapBlacklist(HashSet<string> blacklist) {
            // The set is copied, so later changes to the caller's set have no effect; each call
            // fully replaces the previous blacklist.
            _blacklist = new HashSet<string>(blacklist);
        }

        public bool IsBlacklisted(string sceneName) {
            if(_blacklist == null)
            {
                return false;
            }
            // Both the raw and the mapped names are checked: with a blacklist of {"X"} and "Y"
            // mapped to "X", "Y" is refused.
            string mapped = SceneMapper.instance.GetMappedValue(sceneName);
            return _blacklist.Contains(sceneName) || _blacklist.Contains(mapped);
        }
    }
}
