/*
 * Keeps a persistent record of content downloaded for offline use and runs the downloads
 * themselves. Callers queue a key with a URL. Queued entries are started as WWW coroutines up to a
 * concurrency cap. When one finishes, its bytes are written to its target path, the key moves from
 * the queue into the completed record, and a DownloadCompleteSC message is sent. That record lives
 * in one MetaData object saved whole to a file beside the downloads after most changes, along with
 * view counts, display order, app and activity catalogues and a storage cap. Only the first
 * instance becomes the static instance and loads that file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.OfflineExperience
{
    public class DownloadManager : MonoBehaviour
    {
        /// <summary>
        /// Message sent through Transmitter once a finished download's bytes are on disk and
        /// recorded; it carries the download's key.
        /// </summary>
        public class DownloadCompleteSC : SynapseCommand
        {
            public string key;

            public DownloadCompleteSC(string key)
            {
                this.key = key;
            }
        }

        /// <summary>
        /// Set by the first Awake only. Later instances still register a login listener but keep
        /// their own empty metadata.
        /// </summary>
        protected static DownloadManager m_instance;
        protected const string m_metaDataFilename = "metadata.bin";

        /// <summary>
        /// Maximum number of queued plus completed downloads. A value of 0 or less means
        /// canAcceptDownload applies no count limit.
        /// </summary>
        protected int m_limit;
        /// <summary>
        /// Set by the login message. OnApplicationPause restarts downloads on resume only once this
        /// is true.
        /// </summary>
        protected bool loggedIn;

        [SerializeField]
        protected int m_maximumConcurrentDownloads = 3;

        [SerializeField]
        protected string m_prefix = "downloadmanager";

        [SerializeField]
        protected int m_lowEndDeviceLimit = 100;

        [System.Serializable]
        protected struct QueuedDownload
        {
            public string url;
            public long predictedSize;
            public string targetPathLocal;

            public QueuedDownload(string url, long predictedSize, string targetPathLocal)
            {
                this.url = url;
                this.predictedSize = predictedSize;
                this.targetPathLocal = targetPathLocal;
            }
        }

        [System.Serializable]
        protected class MetaData
        {
            public long m_maximumStorage;
            /// <summary>
            /// Compared by isSameTimeStamp, where a null or empty value never matches.
            /// </summary>
            public string m_offlineTimeStamp;

            /// <summary>
            /// Downloads requested but not yet finished, including those in flight. A failed
            /// download stays here and is retried on a later refresh.
            /// </summary>
            public Dictionary<string, QueuedDownload> m_queuedVideos = new Dictionary<string, QueuedDownload>();
            /// <summary>
            /// Total views per key across all users; m_viewCountPerUser holds the same counts split
            /// by member id.
            /// </summary>
            public Dictionary<string, int> m_viewCount = new Dictionary<string, int>();
            public Dictionary<string, Dictionary<string, int>> m_viewCountPerUser = new Dictionary<string, Dictionary<string, int>>();
            public Dictionary<string, System.DateTime> m_viewDate = new Dictionary<string, System.DateTime>();
            /// <summary>
            /// Finished downloads, mapping each key to its byte length stored as an int.
            /// </summary>
            public Dictionary<string, int> m_completedDownloads = new Dictionary<string, int>();
            /// <summary>
            /// Display order set by setOrder; it may contain keys that are not completed.
            /// </summary>
            public List<string> m_order = new List<string>();
            /// <summary>
            /// Keys in the order they were queued. order() uses each key's index here to put
            /// unordered completed keys newest first.
            /// </summary>
            public List<string> m_downloadOrder = new List<string>();

            public Dictionary<string, CYDAVIK.OfflineExperience.Data.OfflineContentCategory> m_apps = new Dictionary<string, CYDAVIK.OfflineExperience.Data.OfflineContentCategory>();
            public Dictionary<string, CYDAVIK.OfflineExperience.Data.Activity> m_activities = new Dictionary<string, CYDAVIK.OfflineExperience.Data.Activity>();
            /// <summary>
            /// Maps an activity key to the asset keys it uses; an asset can appear under several
            /// activities.
            /// </summary>
            public Dictionary<string, List<string>> m_activityAssets = new Dictionary<string, List<string>>();
        }

        protected MetaData m_metaData = new MetaData();
        /// <summary>
        /// In-flight requests by key, held only in memory. An entry exists from the coroutine's
        /// start until its request finishes.
        /// </summary>
        protected Dictionary<string, WWW> m_activeDownloads = new Dictionary<string, WWW>();

        public static DownloadManager instance
        {
            get
            {
                return m_instance;
            }
        }

        public void Awake()
        {
            // Every instance registers for login so HandleSC can start queued downloads; OnDestroy
            // removes the listener.
            Transmitter.instance.AddListener<CYDAVIK.AppSession.V1.LoginSuccessSC>(HandleSC);

            if (m_instance == null)
            {
                m_instance = this;

                loadMetaData();
            }

            // calculateAutoLimit returns 0, so m_limit stays 0 and no count limit is applied.
            if (m_lowEndDeviceLimit > 0)
            {
                m_limit = calculateAutoLimit();

                if (m_limit != 0)
                {
                    Debug.Log(string.Format("Applying download limit: {0}", m_limit));
                }
            }
        }

        public void OnDestroy()
        {
            Transmitter.instance.RemoveListener<CYDAVIK.AppSession.V1.LoginSuccessSC>(HandleSC);
        }

        protected int calculateAutoLimit()
        {
            return 0;
        }

        /// <summary>
        /// Path that the three-argument form of queue is given by its two-argument overload. For
        /// example, key "abc" with prefix "downloadmanager" gives
        /// persistentDataPath/downloadmanager_abc.
        /// </summary>
        public string filename(string key)
        {
            return fullPath(key);
        }

        /// <summary>
        /// Returns the byte length recorded when the download finished, or 0 if it is not complete.
        /// </summary>
        public long size(string key)
        {
            if (m_metaData.m_completedDownloads.ContainsKey(key))
            {
                return m_metaData.m_completedDownloads[key];
            }

            return 0;
        }

        /// <summary>
        /// Sums the recorded byte lengths of completed downloads only. Unlike calculateStorageUsed,
        /// it leaves out the predicted sizes of queued entries.
        /// </summary>
        public long totalSize()
        {
            long totalSize = 0;
            foreach (var record in m_metaData.m_completedDownloads)
            {
                totalSize += record.Value;
            }

            return totalSize;
        }

        public bool contains(string key)
        {
            return m_metaData.m_completedDownloads.ContainsKey(key);
        }

        /// <summary>
        /// Returns a value from 0 to 1. In-flight requests report at least 0.001 and queued ones
        /// exactly 0.001, so any known but unfinished download reads as non-zero. Finished
        /// downloads read 1 and unknown keys read 0.
        /// </summary>
        public float progress(string key)
        {
            if (m_activeDownloads.ContainsKey(key))
            {
                return Mathf.Max(0.001f, m_activeDownloads[key].progress);
            }
            if (m_metaData.m_queuedVideos.ContainsKey(key))
            {
                return 0.001f;
            }
            if (contains(key) == true)
            {
                return 1f;
            }

            return 0;
        }

        /// <summary>
        /// Adds a download unless the key is already completed or queued, in which case it only
        /// logs. The key is saved to metadata before refreshActiveDownloads runs, so it survives a
        /// restart. It can start at once if fewer than m_maximumConcurrentDownloads requests are
        /// running, whether or not login has happened.
        /// </summary>
        public void queue(string key, string url, string targetPath, long predictedSize)
        {
            if (contains(key) == true)
            {
                Debug.Log("Download already exists: " + key, this);
                return;
            }

            if (m_metaData.m_queuedVideos.ContainsKey(key))
            {
                Debug.Log("Download already queued: " + key, this);
                return;
            }

            m_metaData.m_queuedVideos.Add(key, new QueuedDownload(url, predictedSize, targetPath));
            m_metaData.m_downloadOrder.Add(key);

            saveMetaData();
            refreshActiveDownloads();

            startDownloadAnalytics(key);
        }

        public void queue(string key, string url, long predictedSize)
        {
            queue(key, url, fullPath(key), predictedSize);
        }

        /// <summary>
        /// The first add wins; a second add with the same key is ignored rather than replacing the
        /// stored category.
        /// </summary>
        public void addApp(string key, CYDAVIK.OfflineExperience.Data.OfflineContentCategory app)
        {
            if (m_metaData.m_apps.ContainsKey(key))
            {
                return;
            }

            m_metaData.m_apps.Add(key, app);
            saveMetaData();
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key, so check containsApp first.
        /// </summary>
        public CYDAVIK.OfflineExperience.Data.OfflineContentCategory getApp(string key)
        {
            return m_metaData.m_apps[key];
        }

        public bool containsApp(string key)
        {
            return m_metaData.m_apps.ContainsKey(key);
        }

        /// <summary>
        /// Returns the dictionary's live key view, so adding or removing apps while enumerating it
        /// throws.
        /// </summary>
        public IEnumerable<string> getAppKeys()
        {
            return m_metaData.m_apps.Keys;
        }

        public void addActivity(string key, CYDAVIK.OfflineExperience.Data.Activity activity)
        {
            if (m_metaData.m_activities.ContainsKey(key))
            {
                return;
            }

            m_metaData.m_activities.Add(key, activity);
            saveMetaData();
        }

        /// <summary>
        /// Like getApp, this throws for an unknown key.
        /// </summary>
        public CYDAVIK.OfflineExperience.Data.Activity getActivity(string key)
        {
            return m_metaData.m_activities[key];
        }

        public bool containsActivity(string key)
        {
            return m_metaData.m_activities.ContainsKey(key);
        }

        public IEnumerable<string> getActivityKeys()
        {
            return m_metaData.m_activities.Keys;
        }

        /// <summary>
        /// Merges new asset keys into an existing list without duplicates. For a new activity it
        /// stores the caller's list object itself, so the caller's later edits show up here. Unlike
        /// the other add methods this does not call saveMetaData, so the change reaches disk with
        /// the next save.
        /// </summary>
        public void addActivityAssets(string key, List<string> activityKeys)
        {
            if (m_metaData.m_activityAssets.ContainsKey(key))
            {
                List<string> existing = m_metaData.m_activityAssets[key];

                foreach (var newKey in activityKeys)
                {
                    if (!existing.Contains(newKey))
                    {
                        existing.Add(newKey);
                    }
                }

                return;
            }

            m_metaData.m_activityAssets.Add(key, activityKeys);
        }

        /// <summary>
        /// Drops one asset from an activity's list. Once the list is empty, remove is called with
        /// the activity key, which clears that key from every record remove handles.
        /// </summary>
        public void removeActivityAsset(string key, string activityKey)
        {
            if (m_metaData.m_activityAssets.ContainsKey(key))
            {
                List<string> activitiyStuff = m_metaData.m_activityAssets[key];
                if (activitiyStuff.Contains(activityKey))
                {
                    activitiyStuff.Remove(activityKey);
                    saveMetaData();
                }
                if (activitiyStuff.Count == 0)
                {
                    remove(key);
                }
            }
        }

        public bool containsActivityAsset(string activityKey, string assetKey)
        {
            if (!m_metaData.m_activityAssets.ContainsKey(activityKey))
            {
                return false;
            }

            return m_metaData.m_activityAssets[activityKey].Contains(assetKey);
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, and throws for an unknown key.
        /// </summary>
        public List<string> getAssetKeysOfActivity(string key)
        {
            return m_metaData.m_activityAssets[key];
        }

        /// <summary>
        /// Returns the union of asset keys across all activities, each listed once.
        /// </summary>
        public HashSet<string> getAllAssetKeys()
        {
            HashSet<string> allContent = new HashSet<string>();

            foreach (var activityKey in m_metaData.m_activityAssets.Keys)
            {
                foreach (var assetKey in m_metaData.m_activityAssets[activityKey])
                {
                    allContent.Add(assetKey);
                }
            }

            return allContent;
        }

        /// <summary>
        /// Removes a key from the queue, the completed record and its file, both order lists, the
        /// total view count, the view date and the app catalogue. It then removes the key from each
        /// activity asset list. Metadata is saved once, and only if something changed. An in-flight
        /// request is disposed afterwards; because the key is no longer queued, any result that
        /// still arrives is discarded as stale.
        /// </summary>
        public void remove(string key)
        {
            Debug.Log("Removing download: " + key, this);

            bool needsSaving = false;
            if (m_metaData.m_queuedVideos.ContainsKey(key))
            {
                Debug.Log("Removing from queue: " + key, this);
                m_metaData.m_queuedVideos.Remove(key);
                needsSaving = true;
            }
            // The file is deleted only when a completed record exists. A deletion failure is
            // logged, and the record is still dropped.
            if (m_metaData.m_completedDownloads.ContainsKey(key))
            {
                Debug.Log("Removing from download record: " + key, this);
                m_metaData.m_completedDownloads.Remove(key);
                needsSaving = true;
                try
                {
                    Debug.Log("Deleting downloaded data: " + key, this);
                    File.Delete(fullPath(key));
                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
            }

            if (m_metaData.m_order.Contains(key))
            {
                Debug.Log("Removing from order: " + key, this);
                m_metaData.m_order.Remove(key);
                needsSaving = true;
            }
            if (m_metaData.m_viewCount.ContainsKey(key))
            {
                Debug.Log("Removing from view count: " + key, this);
                m_metaData.m_viewCount.Remove(key);
                needsSaving = true;
            }
            if (m_metaData.m_viewDate.ContainsKey(key))
            {
                Debug.Log("Removing from view count: " + key, this);
                m_metaData.m_viewDate.Remove(key);
                needsSaving = true;
            }

            if (m_metaData.m_downloadOrder.Contains(key))
            {
                Debug.Log("Removing from downloaded order: " + key, this);
                m_metaData.m_downloadOrder.Remove(key);
                needsSaving = true;
            }

            if (m_metaData.m_apps.ContainsKey(key))
            {
                Debug.LogFormat("<color=red>Removing from APP catalogue: {0}</color>", key);
                m_metaData.m_apps.Remove(key);
                needsSaving = true;
            }

            // Removing items inside the loop works because only the lists change, not the
            // dictionary's keys.
            foreach (var activityKey in m_metaData.m_activityAssets.Keys)
            {
                List<string> activitiyStuff = m_metaData.m_activityAssets[activityKey];
                if (activitiyStuff.Contains(key))
                {
                    activitiyStuff.Remove(key);
                    needsSaving = true;
                }
                if (activitiyStuff.Count == 0)
                {
                    m_metaData.m_activities.Remove(key);
                    needsSaving = true;
                }
            }

            if (needsSaving)
            {
                Debug.Log("Saving metadata: " + key, this);
                saveMetaData();
            }

            try
            {
                if (m_activeDownloads.ContainsKey(key))
                {
                    Debug.Log("Cancelling active download: " + key, this);
                    m_activeDownloads[key].Dispose();
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }

            deleteDownloadAnalytics(key);
        }

        /// <summary>
        /// Clears download state and deletes every prefixed file not ending in .bin. It keeps apps,
        /// activities, activity assets, per-user view counts, the storage cap and the timestamp.
        /// </summary>
        public void removeAll()
        {
            // Runs before m_completedDownloads is cleared, because its keys identify which entries
            // to strip from m_order. Other order entries stay.
            foreach (var key in m_metaData.m_completedDownloads.Keys)
            {
                m_metaData.m_order.Remove(key);
            }

            m_metaData.m_queuedVideos.Clear();
            m_metaData.m_viewCount.Clear();
            m_metaData.m_viewDate.Clear();
            m_metaData.m_completedDownloads.Clear();
            m_metaData.m_downloadOrder.Clear();

            foreach (var download in m_activeDownloads.Values)
            {
                download.Dispose();
            }

            m_activeDownloads.Clear();

            foreach (var file in allFilenames())
            {
                Debug.Log("Deleting download manager file: " + file);

                try
                {
                    File.Delete(file);
                }
                catch (System.Exception gnarly)
                {
                    Debug.Log(gnarly);
                }
            }

            saveMetaData();
        }

        /// <summary>
        /// Lists top-level files in the persistent data path that start with m_prefix. It skips any
        /// file ending in .bin, which excludes the metadata file.
        /// </summary>
        public string[] allFilenames()
        {
            string[] files = Directory.GetFiles(Application.persistentDataPath, m_prefix + "*", SearchOption.TopDirectoryOnly);

            List<string> filtered = new List<string>(files.Length);

            foreach (var f in files)
            {
                if (f.EndsWith(".bin"))
                {
                    continue;
                }
                filtered.Add(f);
            }

            return filtered.ToArray();
        }

        protected string fullPath(string filename)
        {
            return Path.Combine(Application.persistentDataPath, m_prefix + "_" + filename);
        }

        protected string fullMetadataPath()
        {
            return Path.Combine(Application.persistentDataPath, m_prefix + "_" + m_metaDataFilename);
        }

        public long getMaximumStorage()
        {
            return m_metaData.m_maximumStorage;
        }

        /// <summary>
        /// Saves only when the value changes. A value of 0 means canAcceptDownload applies no
        /// storage limit.
        /// </summary>
        public void setMaximumStorage(long value)
        {
            if (m_metaData.m_maximumStorage != value)
            {
                m_metaData.m_maximumStorage = value;
                saveMetaData();
            }
        }

        /// <summary>
        /// Increments the total count and the count for the current UserDataManager.MemberId. It
        /// then stamps the view date with local time and saves.
        /// </summary>
        public void recordView(string cid)
        {
            if (m_metaData.m_viewCount.ContainsKey(cid))
            {
                m_metaData.m_viewCount[cid]++;
            }
            else
            {
                m_metaData.m_viewCount.Add(cid, 1);
            }

            string memberId = CYDAVIK.DalneTia.UserData.UserDataManager.MemberId;
            if (!m_metaData.m_viewCountPerUser.ContainsKey(memberId))
            {
                m_metaData.m_viewCountPerUser.Add(memberId, new Dictionary<string, int>());
            }

            if (!m_metaData.m_viewCountPerUser[memberId].ContainsKey(cid))
            {
                m_metaData.m_viewCountPerUser[memberId].Add(cid, 0);
            }

            m_metaData.m_viewCountPerUser[memberId][cid]++;

            if (m_metaData.m_viewDate.ContainsKey(cid))
            {
                m_metaData.m_viewDate[cid] = System.DateTime.Now;
            }
            else
            {
                m_metaData.m_viewDate.Add(cid, System.DateTime.Now);
            }

            saveMetaData();
        }

        public int localViewCount(string cid)
        {
            if (m_metaData.m_viewCount.ContainsKey(cid))
            {
                return m_metaData.m_viewCount[cid];
            }

            return 0;
        }

        public int localViewCount(string memberId, string cid)
        {
            if (m_metaData.m_viewCountPerUser.ContainsKey(memberId) && m_metaData.m_viewCountPerUser[memberId].ContainsKey(cid))
            {
                return m_metaData.m_viewCountPerUser[memberId][cid];
            }

            return 0;
        }

        /// <summary>
        /// Rejects first when a positive m_limit is reached, counting queued plus completed. A
        /// storage cap of 0 then allows anything; otherwise used storage plus size must fit. For
        /// example, with a cap of 1000 and 700 used, size 300 passes (1000 &lt;= 1000) and size 301
        /// fails.
        /// </summary>
        public bool canAcceptDownload(long size)
        {
            if (m_limit > 0)
            {
                if ((m_metaData.m_queuedVideos.Count + m_metaData.m_completedDownloads.Count) >= m_limit)
                {
                    return false;
                }
            }

            long maximumStorage = getMaximumStorage();

            if (maximumStorage == 0)
            {
                return true;
            }

            long usedStorage = calculateStorageUsed();

            if ((usedStorage + size) <= maximumStorage)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the real sizes of prefixed files on disk to the predicted sizes of everything
        /// queued. A finished download leaves the queue when its file is written, so it is counted
        /// only once.
        /// </summary>
        public long calculateStorageUsed()
        {
            long usedSpace = 0;

            string[] files = allFilenames();
            foreach (var f in files)
            {
                FileInfo fi = new FileInfo(f);

                usedSpace += fi.Length;
            }

            foreach (var video in m_metaData.m_queuedVideos.Values)
            {
                usedSpace += video.predictedSize;
            }

            return usedSpace;
        }

        /// <summary>
        /// Returns a zero-tick DateTime for a key that was never viewed.
        /// </summary>
        public System.DateTime viewDate(string cid)
        {
            if (m_metaData.m_viewDate.ContainsKey(cid))
            {
                return m_metaData.m_viewDate[cid];
            }

            return new System.DateTime(0);
        }

        /// <summary>
        /// Loads into m_metaData by reference, then replaces any of the collections checked below
        /// with an empty one if it came back null. Later code can then use them without null
        /// checks. The return value is passed through from DeserializeFromFile.
        /// </summary>
        protected bool loadMetaData()
        {
            bool loadedOldFile = Utilities.DeserializeFromFile(fullMetadataPath(), ref m_metaData);

            if (m_metaData.m_viewCount == null)
            {
                m_metaData.m_viewCount = new Dictionary<string, int>();
            }

            if (m_metaData.m_viewDate == null)
            {
                m_metaData.m_viewDate = new Dictionary<string, System.DateTime>();
            }

            if (m_metaData.m_order == null)
            {
                m_metaData.m_order = new List<string>();
            }

            if (m_metaData.m_downloadOrder == null)
            {
                m_metaData.m_downloadOrder = new List<string>();
            }

            if (m_metaData.m_viewCountPerUser == null)
            {
                m_metaData.m_viewCountPerUser = new Dictionary<string, Dictionary<string, int>>();
            }

            if (m_metaData.m_completedDownloads == null)
            {
                m_metaData.m_completedDownloads = new Dictionary<string, int>();
            }

            if (m_metaData.m_apps == null)
            {
                m_metaData.m_apps = new Dictionary<string, CYDAVIK.OfflineExperience.Data.OfflineContentCategory>();
            }

            if (m_metaData.m_activities == null)
            {
                m_metaData.m_activities = new Dictionary<string, CYDAVIK.OfflineExperience.Data.Activity>();
            }

            if (m_metaData.m_activityAssets == null)
            {
                m_metaData.m_activityAssets = new Dictionary<string, List<string>>();
            }

            return loadedOldFile;
        }

        /// <summary>
        /// Replaces the display order with the given keys and appends any completed key missing
        /// from it, so every completed download has a place.
        /// </summary>
        public void setOrder(string[] order)
        {
            m_metaData.m_order = new List<string>(order);

            foreach (var key in m_metaData.m_completedDownloads.Keys)
            {
                if (!m_metaData.m_order.Contains(key))
                {
                    m_metaData.m_order.Add(key);
                }
            }

            saveMetaData();
        }

        /// <summary>
        /// Completed keys absent from m_order come first, newest queued first, followed by m_order
        /// unchanged. With m_downloadOrder [a, b, c] and unordered completed keys a and c, the
        /// comparison puts c (index 2) before a (index 0). A key missing from m_downloadOrder gets
        /// index -1 and sorts last among them.
        /// </summary>
        public string[] order()
        {
            List<string> sortedOrder = new List<string>(m_metaData.m_order);
            List<string> addedToOrder = new List<string>();

            foreach (var key in m_metaData.m_completedDownloads.Keys)
            {
                if (!sortedOrder.Contains(key))
                {
                    addedToOrder.Add(key);
                }
            }

            addedToOrder.Sort((string x, string y) => (m_metaData.m_downloadOrder.IndexOf(y) - m_metaData.m_downloadOrder.IndexOf(x)));

            addedToOrder.AddRange(sortedOrder);

            return addedToOrder.ToArray();
        }

        public string[] completedDownloads()
        {
            string[] downloads = new string[m_metaData.m_completedDownloads.Count];
            m_metaData.m_completedDownloads.Keys.CopyTo(downloads, 0);

            return downloads;
        }

        protected void saveMetaData()
        {
            Utilities.SerializeToFile(fullMetadataPath(), m_metaData);
        }

        /// <summary>
        /// Acts only if the metadata file exists. removeAll clears downloads and saves, then the
        /// freshly saved file is deleted.
        /// </summary>
        public void DeleteMetadataFromDisk()
        {
            if (File.Exists(fullMetadataPath()))
            {
                removeAll();
                File.Delete(fullMetadataPath());

                Debug.Log("Deleting metadata tracking");
            }
        }

        protected void startDownloadInternal(string key, string url)
        {
            Debug.Log("Starting download: " + key + " @ " + url, this);

            StartCoroutine(waitForDownloadToFinish(key, url));
        }

        /// <summary>
        /// The request is added to m_activeDownloads before the first yield, so the entry already
        /// exists when StartCoroutine returns. refreshActiveDownloads relies on that to avoid
        /// starting the same key twice. The using block disposes the request when the coroutine
        /// ends.
        /// </summary>
        protected IEnumerator waitForDownloadToFinish(string key, string url)
        {
            using (WWW www = new WWW(url))
            {
                m_activeDownloads.Add(key, www);

                yield return www;

                m_activeDownloads.Remove(key);

                // On error the key stays queued but leaves m_activeDownloads, so the next
                // refreshActiveDownloads starts it again.
                if (www.error != null)
                {
                    Debug.Log("Error downloading: " + key + " @ " + www.url + " errror: " + www.error, this);
                }
                else
                {
                    try
                    {
                        // The key is missing from the queue if remove ran meanwhile; its bytes are
                        // then not written.
                        if(!m_metaData.m_queuedVideos.ContainsKey(key))
                        {
                            Debug.Log("Ignoring stale download: " + key, this);
                        }
                        else
                        {
                            Debug.Log("Saving completed download: " + m_metaData.m_queuedVideos[key].targetPathLocal, this);
                            // The bytes are written before the records change, so a write failure
                            // leaves the key queued for a retry. refreshActiveDownloads runs last
                            // to fill the freed slot.
                            File.WriteAllBytes(m_metaData.m_queuedVideos[key].targetPathLocal, www.bytes);
                            m_metaData.m_queuedVideos.Remove(key);
                            m_metaData.m_completedDownloads.Add(key, www.bytes.Length);
                            saveMetaData();
                            Transmitter.instance.Send<DownloadCompleteSC>(new DownloadCompleteSC(key));
                            completeDownloadAnalytics(key);
                            refreshActiveDownloads();

                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e, this);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first queued key without a running request, in dictionary enumeration order
        /// rather than m_downloadOrder. Returns null when there is none.
        /// </summary>
        protected string findPendingDownload()
        {
            foreach (var key in m_metaData.m_queuedVideos.Keys)
            {
                if (!m_activeDownloads.ContainsKey(key))
                {
                    return key;
                }
            }

            return null;
        }

        /// <summary>
        /// Starts downloads until the cap is reached or nothing is pending. For example, with a cap
        /// of 3, 2 running and 4 waiting, it starts one.
        /// </summary>
        protected void refreshActiveDownloads()
        {
            int startedDownloads = 0;
            string nextDownload = null;
            while (m_activeDownloads.Count < m_maximumConcurrentDownloads && (nextDownload = findPendingDownload()) != null)
            {
                startDownloadInternal(nextDownload, m_metaData.m_queuedVideos[nextDownload].url);
                startedDownloads++;
            }
        }

        protected void startDownloadAnalytics(string cid)
        {
            string eventData = JsonConvert.SerializeObject(new Dictionary<string, string> { { "cid", cid } });

            var kvp = new Dictionary<string, string>();
            kvp.Add("kvp", eventData);
        }

        protected void deleteDownloadAnalytics(string cid)
        {
            string eventData = JsonConvert.SerializeObject(new Dictionary<string, string> { { "cid", cid } });

            var kvp = new Dictionary<string, string>();
            kvp.Add("kvp", eventData);
        }

        protected void completeDownloadAnalytics(string cid)
        {
            string eventData = JsonConvert.SerializeObject(new Dictionary<string, string> { { "cid", cid } });

            var kvp = new Dictionary<string, string>();
            kvp.Add("kvp", eventData);
        }

        /// <summary>
        /// Restarts pending downloads when the app returns to the foreground, but only after login.
        /// </summary>
        protected void OnApplicationPause(bool paused)
        {
            if (!paused && loggedIn)
            {
                refreshActiveDownloads();
            }
        }

        /// <summary>
        /// Declared virtual, so subclasses can override it. Marks the user as logged in and starts
        /// pending downloads.
        /// </summary>
        protected virtual void HandleSC(CYDAVIK.AppSession.V1.LoginSuccessSC command)
        {
            loggedIn = true;
            refreshActiveDownloads();
        }

        /// <summary>
        /// Counts every queued entry, whether still waiting or in flight.
        /// </summary>
        public int GetAmountOfCurrentDownloads()
        {
            return m_metaData.m_queuedVideos.Count;
        }

        /// <summary>
        /// Returns false when no timestamp is stored, even if the argument is also empty; otherwise
        /// it does an ordinal string comparison.
        /// </summary>
        public bool isSameTimeStamp(string timeStamp)
        {
            if (string.IsNullOrEmpty(m_metaData.m_offlineTimeStamp))
            {
                return false;
            }

            return m_metaData.m_offlineTimeStamp.Equals(timeStamp);
        }

        public void updateTimeStamp(string timeStamp)
        {
            m_metaData.m_offlineTimeStamp = timeStamp;
            saveMetaData();
        }
    }
}
