/*
 * Frees memory by unloading unused Unity resources and forcing garbage collection. Work is
 * requested through ReleaseMemorySC messages, including ones this class sends itself, by a
 * countdown that fires every ten minutes, and by scene loads, which zero that countdown. At start
 * it loads a device table, picks this device's threshold, then polls every five seconds. When
 * managed memory comes within the threshold of the heap size read at start, it broadcasts an
 * immediate unload-and-collect request. The two pending flags gather requests until CleanAssets
 * clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine.SceneManagement;
using UnityEngine.Profiling;
using CYDAVIK.Assets.V2;
using Newtonsoft.Json;

namespace CYDAVIK.Memory.V1
{
    public class MemoryManager : MonoBehaviour
    {
        #region PRIVATE_FIELDS
        //checked once every 10 minutes. this cleansup when other game put heavy resource
        private const float CLEANUP_TIMER_MAX = 10.0f * 60.0f;
        /// <summary>
        /// Floor for the countdown when a non-immediate request arrives, so deferred cleanup runs
        /// within ten seconds.
        /// </summary>
        private const float CLEANUP_TIMER_MIN = 10.0f;
        /// <summary>
        /// Interval between heap checks in VerifyHeapThreshold.
        /// </summary>
        private const float SECONDS_TO_COMPARE = 5.0f;

        /// <summary>
        /// Pending work: requests OR into these, and CleanAssets clears each flag when it runs that
        /// step.
        /// </summary>
        private bool m_resourceUnload = false;
        private bool m_garbageCollect = false;

        /// <summary>
        /// Counts down in Update. Starting at the maximum means the first timed cleanup runs ten
        /// minutes after load unless a scene load or a request shortens it.
        /// </summary>
        private float m_timer = CLEANUP_TIMER_MAX;

        //extra flags
        private uint m_maxHeap;
        private uint m_currentHeap;
        private uint m_diffHeap;
        /// <summary>
        /// Stays zero until a device table loads; while zero, CompareWithThreshold never asks for
        /// cleanup.
        /// </summary>
        private uint m_memoryThreshold;
        private string m_deviceName;

        private MemoryManagerData m_memoryContent;
        #endregion //PRIVATE_FIELDS

        #region PUBLIC_METHODS
        private void Awake()
        {
            SceneManager.sceneLoaded += OnLevelLoaded;
            // Subscribing in Awake rather than Start means release requests sent before Start are
            // still handled.
            Transmitter.instance.AddListener<ReleaseMemorySC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ReleaseMemorySC>(HandleSC);
        }

        // Use this for initialization
        void Start()
        {
            Profiler.enabled = true;
            m_deviceName = SystemInfo.deviceName;
            // Heap size taken once here is the fixed ceiling used by every later threshold check;
            // nothing updates it afterwards.
            m_maxHeap = Profiler.GetMonoHeapSize();

            // Loading is asynchronous, and heap polling starts only from the callback, so no
            // threshold checks run until the table loads.
            BundleStorage.instance.GetUnityObject<TextAsset>("MemoryManager/MemoryManagerDevices", OnAssetsTextLoaded, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }

        protected void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, AssetBundleRequest request)
        {
            if (isSuccess)
            {
                if (assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
                {
                    m_memoryContent = JsonConvert.DeserializeObject<MemoryManagerData>(assetLoaded.text);
                    if (m_memoryContent != null)
                    {
                        // The first entry is the default. Any later entry whose device_type equals
                        // this device's name overrides it, and with duplicates the last match
                        // wins. An empty devices list makes this index throw.
                        m_memoryThreshold = m_memoryContent.devices[0].memory_threshhold;
                        foreach (Device device in m_memoryContent.devices)
                        {
                            if (device.device_type == m_deviceName)
                            {
                                m_memoryThreshold = device.memory_threshhold;
                            }
                        }
                        // Started by name, so renaming VerifyHeapThreshold requires changing this
                        // string. It loops while m_memoryContent stays non-null, and nothing here
                        // resets it.
                        StartCoroutine("VerifyHeapThreshold");
                    }
                }
                else
                {
                    // Reached only when the asset is null or its text is empty. A null
                    // deserialization result falls through without a log.
                    Debug.LogError("Couldn't deserialize object");
                }
            }
            else
            {
                Debug.LogError("Couldn't find JSON");
            }
        }

        // Update is called once per frame
        void Update()
        {
            m_timer -= Time.deltaTime;
            if (m_timer <= 0.0f)
            {
                //only release resouce if it has not been released for the last 10 mins (meaning that no scene change has occured for quite some time
                m_resourceUnload = true;
                // Timed cleanups always force a resource unload. Garbage collection runs only if a
                // request had already set its flag.
                CleanUp();

                m_timer = CLEANUP_TIMER_MAX;
            }
        }

        IEnumerator VerifyHeapThreshold()
        {
            while (m_memoryContent != null)
            {
                yield return new WaitForSeconds(SECONDS_TO_COMPARE);
                // Reads managed bytes without forcing a collection, then narrows the value to uint
                // to match the stored ceiling.
                m_currentHeap = (uint)System.GC.GetTotalMemory(false);
                if (CompareWithThreshold(m_maxHeap, m_currentHeap))
                {
                    // Asks for an unload and collection with immediate set, so a receiving
                    // HandleSC cleans up at once. While memory stays near the ceiling, this
                    // repeats every five seconds.
                    ReleaseMemorySC clearance = new ReleaseMemorySC(true, true, true);
                    Transmitter.instance.Send<ReleaseMemorySC>(clearance);
                }
            }
        }

        /// <summary>
        /// for now this only forces an unload resources
        /// </summary>
        private void OnLevelLoaded(Scene Scene, LoadSceneMode mode)
        {
            //making timer shorter for resource clean up
            m_timer = 0;
        }

        private bool CompareWithThreshold(uint max, uint current)
        {
            // If current reaches or exceeds max the difference is taken as zero, so the check
            // passes. With max 200 MB, current 190 MB and threshold 16 MB, 10 ≤ 16 so
            // cleanup is requested.
            m_diffHeap = current >= max ? 0u : max - current;
            // A zero threshold, from a missing table or an entry of 0, disables the check.
            if (m_memoryThreshold != 0)
            {
                if (m_diffHeap <= m_memoryThreshold)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion //PUBLIC_METHODS

        #region PRIVATE_METHODS
        /// <summary>
        /// Requests merge into the pending flags with OR, so flags from several requests gather
        /// until CleanAssets clears them.
        /// </summary>
        public void HandleSC(ReleaseMemorySC command)
        {
            //bit or the command
            m_resourceUnload |= command.m_resourceUnload;
            m_garbageCollect |= command.m_garbageCollect;

            // Immediate requests clean up now. Others cut the countdown to ten seconds but do not
            // lengthen a shorter one: with 300 s left it becomes 10, with 4 s left it stays 4.
            if (command.m_immediate)
            {
                CleanUp();
            }
            else if (m_timer > CLEANUP_TIMER_MIN)
            {
                //set timer to minimum
                m_timer = CLEANUP_TIMER_MIN;
            }
        }

        private void CleanUp()
        {
            // Runs as a coroutine so the asset unload can be awaited across frames.
            StartCoroutine(CleanAssets());
        }

        private IEnumerator CleanAssets()
        {
            // Collecting before the unload lets managed objects that held assets be freed first.
            // The flag is cleared before the work so a request arriving during it is kept.
            if (m_garbageCollect)
            {
                m_garbageCollect = false;
                System.GC.Collect();
            }

            if (m_resourceUnload)
            {
                m_resourceUnload = false;
                // Waits for the unload operation to finish before the second collection check.
                yield return Resources.UnloadUnusedAssets();
            }

            // The first block cleared this flag, so this runs only if a request set it again while
            // the unload was in progress.
            if (m_garbageCollect)
            {
                m_garbageCollect = false;
                System.GC.Collect();
            }
            yield break;
        }

        #endregion //PRIVATE_METHODS
    }
}
