/*
 * Shared base for result graphs. It fills a container with one row component per assessed skill
 * and caches the prefabs that every graph and item loads. A subclass chooses the row type by
 * calling FillGraph<T>. T is found through its public static Create(Transform), called by
 * reflection, and receives a ResultElement through Initialize. LoadFromResources keeps a static
 * cache, so each prefab is loaded once per session and shared by all graphs.
 */
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.V1;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
    public abstract class ResultGraph : MonoBehaviour
    {
        [SerializeField] protected Transform m_itemsContainer;

        /// <summary>
        /// Keyed by the full prefixed path, including when the prefab was found only through the
        /// unprefixed fallback.
        /// </summary>
        public static Dictionary<string, GameObject> m_loadedPrefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Input for one assessment instance: its results, the skill ids per assessment and the
        /// skill display info by skill id.
        /// </summary>
        public class Parameters{
            public InstanceInfoPayload instanceInfo;
            public string AssessmentId;
            public Dictionary<string, string[]> m_assessmentsSkills = new Dictionary<string, string[]>();
            public Dictionary<string, SkillInfoPayload> m_skillsInfo = new Dictionary<string, SkillInfoPayload>();
        }
        
        public abstract void Initialize(Parameters items);
        public abstract void FillGraph(Parameters items);

        public void FillGraph<T>(Parameters items) where T : ResultGraphItem
        {
            // Old rows are removed even when items is null, so a null call just empties the graph.
            Clear();
            if (items == null)
            {
                return;
            }

            // Throws if AssessmentId is not a key in m_assessmentsSkills. Skills without a result
            // are skipped, but skill info must exist for every skill that does have one.
            foreach (var elem in items.m_assessmentsSkills[items.AssessmentId])
            {
                if (!items.instanceInfo.m_skillResults.ContainsKey(elem))
                {
                    continue;
                }

                var skillResultInfoPayload = items.instanceInfo.m_skillResults[elem];
                // Any T without a public static Create gets a logged error for each skill and no
                // row, not an exception.
                MethodInfo method = typeof(T).GetMethod("Create",
                    BindingFlags.Static | BindingFlags.Public);

                if (method != null)
                {
                    // The Create method must take exactly one Transform parameter, because it is
                    // invoked with the container as its only argument.
                    var item = (T) method.Invoke(null, new object[] {m_itemsContainer});
                    ResultElement resultItem = new ResultElement();
                    resultItem.m_id = elem;
                    resultItem.m_correctAnswers = skillResultInfoPayload.m_totalCorrectResponses;
                    resultItem.m_totalAnswers = skillResultInfoPayload.m_totalQuestions;
                    resultItem.m_proficiency_level = skillResultInfoPayload.m_proficiencyLevel;
                    resultItem.m_label = items.m_skillsInfo[elem].m_skillName;
                    // With one result, that result's percentage is used, which for an existing
                    // skill is its own; with several, each row uses its own skill's percentage.
                    if (items.instanceInfo.m_skillResults.Count > 1)
                    {
                        int i = 0;
                        foreach (var skillResult in items.instanceInfo.m_skillResults.Values.ToList())
                        {
                            if (skillResult.m_proficiencyLevel >= 3)
                            {
                                i++;
                            }
                        }
                        resultItem.m_percentage = skillResultInfoPayload.m_percentage;
                    }
                    else
                    {
                        resultItem.m_percentage = items.instanceInfo.m_skillResults.Values.ToList()[0].m_percentage;
                    }

                    // Initialize goes through the item setter, which triggers the subclass's
                    // FillDesign.
                    item.Initialize(resultItem);
                }
                else
                {
                    Debug.LogError("Type " + typeof(T) +
                                   " doesn't contain static method Create(). Please apply it for use with ResultGraph element");
                }
            }
        }

        private void Clear()
        {
            // DestroyImmediate is needed here because a deferred Destroy would leave childCount
            // unchanged and this loop would never end.
            while (m_itemsContainer.childCount > 0)
            {
                DestroyImmediate(m_itemsContainer.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// Loads a prefab from Resources, trying the tablet-prefixed path first and then the bare
        /// name. Successful loads are cached.
        /// </summary>
        public static GameObject LoadFromResources(string prefabPath)
        {
            string suffix = string.Empty;

            suffix = CYDAVIK.Core.V1.Settings.HandheldType.TABLET.ToString();

            // The prefix is always the tablet type name, so every lookup is "<TABLET name>" +
            // separator + prefab name.
            string fullPath = suffix + Path.AltDirectorySeparatorChar + prefabPath;

            if (m_loadedPrefabs.ContainsKey(fullPath))
            {
                return m_loadedPrefabs[fullPath];
            }

            GameObject prefab = Resources.Load(fullPath) as GameObject;

            if (prefab == null)
            {
                prefab = Resources.Load(prefabPath) as GameObject;
            }

            // A failed load is logged but not cached, so the next call tries both paths again and
            // also returns null.
            if (prefab == null)
            {
                Debug.LogError(prefabPath + " prefab does not exist");
            }
            else
            {
                m_loadedPrefabs.Add(fullPath, prefab);
            }

            return prefab;
        }
    }
}
