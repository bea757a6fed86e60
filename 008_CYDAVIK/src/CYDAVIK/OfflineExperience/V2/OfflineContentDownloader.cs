/*
 * Keeps a copy of the offline content under the app's persistent data folder, driven by messages
 * on the Transmitter bus. After the login-update message, a US-market instance requests the
 * offline manifest from a web service; any other market destroys the object. When the manifest
 * arrives, VerifyCacheIntegrity compares its timestamp with the one DownloadManager stored and
 * checks both the files on disk and DownloadManager's records. If anything is stale or missing,
 * the QueueDownloads coroutine writes JSON metadata and queues icons, sounds and videos with
 * DownloadManager. The static GetHierarchy methods later read those records back and serialize the
 * downloaded categories as JSON.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.OfflineExperience.Data;
using static CYDAVIK.OfflineExperience.Data.DefaultOfflineActivitiesInfoJson;
using CYDAVIK.OfflineExperience.Synapse.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.OfflineExperience.V2
{
  /// <summary>
  /// Unity adds a DownloadManager to the same GameObject when this component is added, but the code
  /// reaches it through DownloadManager.instance.
  /// </summary>
  [RequireComponent(typeof(DownloadManager))]
  public class OfflineContentDownloader : MonoBehaviour
  {
    /// <summary>
    /// Folder name under Application.persistentDataPath that holds toc.json, the categories tree
    /// and one folder per activity id.
    /// </summary>
    public static readonly string OFFLINE_ROOT = "offline";

    /// <summary>
    /// Key prefixes for DownloadManager entries. Activity 42, for example, is recorded as
    /// activity_42, with assets icon_42, sound_42 and video_42. App entries are keyed by their app
    /// label with no prefix.
    /// </summary>
    private static readonly string ACTIVITY_PREFIX = "activity_";
    private static readonly string ICON_PREFIX = "icon_";
    private static readonly string SOUND_PREFIX = "sound_";
    private static readonly string VIDEO_PREFIX = "video_";

    /// <summary>
    /// The last manifest received. It is set in OnReceivePayload and read by VerifyCacheIntegrity
    /// and QueueDownloads, so both of those run only after a payload has arrived.
    /// </summary>
    private DefaultOfflineActivitiesInfoJson m_payload;

    /// <summary>
    /// The login result from the login-update message. Only this gates the reconnect-triggered
    /// manifest requests.
    /// </summary>
    private bool _hasLoggedIn;

    /// <summary>
    /// Survives scene loads and subscribes to four bus messages. OnDestroy removes the same four,
    /// including when HandleSC destroys a non-US instance.
    /// </summary>
    private void Awake()
    {
      DontDestroyOnLoad(transform.gameObject);
      Transmitter.instance.AddListener<UpdateAfterLoginWasFinishedSC>(HandleSC);
      Transmitter.instance.AddListener<DownloadManager.DownloadCompleteSC>(HandleDownloadSC);
      Transmitter.instance.AddListener<OfflineContentDownloaderRestartSC>(HandleRestartSC);
      Transmitter.instance.AddListener<ConnectionChangeStatusSC>(HandleEstablishConnectionSC);
    }

    private void OnDestroy()
    {
      Transmitter.instance.RemoveListener<UpdateAfterLoginWasFinishedSC>(HandleSC);
      Transmitter.instance.RemoveListener<DownloadManager.DownloadCompleteSC>(HandleDownloadSC);
      Transmitter.instance.RemoveListener<OfflineContentDownloaderRestartSC>(HandleRestartSC);
      Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(HandleEstablishConnectionSC);
    }

    /// <summary>
    /// For the US market the manifest is requested whether or not login succeeded. The stored flag
    /// only affects later reconnect handling.
    /// </summary>
    public void HandleSC(UpdateAfterLoginWasFinishedSC command)
    {
      _hasLoggedIn = command.success;
      if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
      {
        DownloadManifest();
      }
      else
      {
        Destroy(this.gameObject);
      }
    }

    /// <summary>
    /// A new manifest request needs both an earlier successful login and a status that reports a
    /// connection. A disconnect does nothing.
    /// </summary>
    public void HandleEstablishConnectionSC(ConnectionChangeStatusSC command)
    {
      if (_hasLoggedIn)
      {
        if (command.HasConnection)
        {
          DownloadManifest();
        }
      }
    }

    /// <summary>
    /// A restart message requests the manifest with no login or connectivity check.
    /// </summary>
    public void HandleRestartSC(OfflineContentDownloaderRestartSC command)
    {
      DownloadManifest();
    }

    /// <summary>
    /// Static, so it can run without an instance. It deletes DownloadManager's on-disk metadata
    /// first and then the whole offline folder, recursively. If the folder is absent, only the
    /// metadata is removed.
    /// </summary>
    public static void ResetAndRemoveOfflineContent()
    {
      string root = Path.Combine(Application.persistentDataPath, OFFLINE_ROOT);

      DownloadManager.instance.DeleteMetadataFromDisk();

      if (Directory.Exists(root))
      {
        Directory.Delete(root, true);
      }
    }

    public void HandleDownloadSC(DownloadManager.DownloadCompleteSC command)
    {
    }

    /// <summary>
    /// The response is handled in OnReceivePayload, which decides between keeping the cache and
    /// downloading.
    /// </summary>
    public void DownloadManifest()
    {
      WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<DefaultOfflineActivitiesInfoJson>>("activity_get_default_offline_activities_info", null, OnReceivePayload, null, null, 2);
    }

    /// <summary>
    /// Stores the manifest, then stops if the cache already matches it; otherwise it starts the
    /// download coroutine.
    /// </summary>
    private void OnReceivePayload(CYDAVIKWebServicesResponse<DefaultOfflineActivitiesInfoJson> payload)
    {
      m_payload = payload.m_payload;

      string root = Path.Combine(Application.persistentDataPath, OFFLINE_ROOT);

      if (VerifyCacheIntegrity(root))
      {
        return;
      }

      StartCoroutine(QueueDownloads(root));
    }

    /// <summary>
    /// Returns true only when the disk and DownloadManager both match the manifest; false means
    /// QueueDownloads must run. It also repairs state along the way. On a timestamp mismatch it
    /// wipes all content and stores the new timestamp before returning, so the download starts from
    /// empty. Otherwise it drops the records whose files are missing, so QueueDownloads, which
    /// skips only keys that are recorded and present on disk, queues them again.
    /// </summary>
    private bool VerifyCacheIntegrity(string path)
    {
      var hasCorrectTimestamp = DownloadManager.instance.isSameTimeStamp(m_payload.m_lastUpdatedTimestamp);
      if (!hasCorrectTimestamp)
      {
        ResetAndRemoveOfflineContent();
        DownloadManager.instance.updateTimeStamp(m_payload.m_lastUpdatedTimestamp);
        return false;
      }

      var hasIntegrity = true;

      var apps = DownloadManager.instance.getAppKeys();
      // Bad keys are collected first and removed after the loop, so the key collection is not
      // changed while it is being enumerated.
      var invalidKeys = new Queue<string>();
      foreach (var key in apps)
      {
        var app = DownloadManager.instance.getApp(key);
        // An app is invalid when its icon file is gone or DownloadManager does not report its key
        // through contains.
        if (!File.Exists(app.IconPath) || !DownloadManager.instance.contains(key))
        {         
          invalidKeys.Enqueue(key);
          hasIntegrity = false;
        }
      }

      while (invalidKeys.Any())
      {
        DownloadManager.instance.remove(invalidKeys.Dequeue());
      }

      var activities = DownloadManager.instance.getActivityKeys();
      foreach (var key in activities)
      {
        var activity = DownloadManager.instance.getActivity(key);
        // Only the missing asset's key is removed; the activity record stays, and QueueDownloads
        // later re-adds it.
        if (!File.Exists(activity.IconPath))
        {
          DownloadManager.instance.remove(ICON_PREFIX + activity.Id);
          hasIntegrity = false;
        }

        if (!File.Exists(activity.SoundPath))
        {
          DownloadManager.instance.remove(SOUND_PREFIX + activity.Id);
          hasIntegrity = false;
        }

        if (!File.Exists(activity.VideoPath))
        {
          DownloadManager.instance.remove(VIDEO_PREFIX + activity.Id);
          hasIntegrity = false;
        }
      }

      // When records had to be removed, this returns before checking directories, leaving those
      // entries for QueueDownloads to queue again.
      if (!hasIntegrity)
      {
        return false;
      }

      // The disk layout must be offline/categories/<trimmed label> for each app, with icon.png and
      // info.json in each folder.
      if (!IsDirectory(path))
      {
        return false;
      }

      var categoryRoot = Path.Combine(path, "categories");

      if (!IsDirectory(categoryRoot))
      {
        return false;
      }

      foreach (var offlineActivityInfo in m_payload.m_offlineInfo)
      {
        var appRoot = Path.Combine(categoryRoot, (offlineActivityInfo.m_appLabel.Trim()));
        if (!IsAppDoneDownloading(appRoot, offlineActivityInfo.m_appLabel.Trim()))
        {
          return false;
        }
      }

      // Once we're sure that the directory for the Apps Content is good, it is safe to iterate through each
      // available activity and verify its integrity.
      foreach (var activityInfo in m_payload.m_activitiesInfo)
      {
        // Each activity folder is named by its numeric id, for example offline/42.
        var contentRoot = Path.Combine(path, activityInfo.m_activityInfo.m_id.ToString());

        if (!IsActivityDoneDownloading(contentRoot, activityInfo.m_activityInfo.m_id))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Lists every completed download key that is an app, without attaching activities or checking
    /// files on disk.
    /// </summary>
    public static string GetHierarchyLight()
    {
      var offlineContentCategories = new List<OfflineContentCategory>();

      var completedDownloads = DownloadManager.instance.completedDownloads();

      foreach (var completedDownload in completedDownloads)
      {
        if (DownloadManager.instance.containsApp(completedDownload))
        {
          var app = DownloadManager.instance.getApp(completedDownload);

          offlineContentCategories.Add(app);
        }
      }

      return JsonConvert.SerializeObject(offlineContentCategories);
    }

    /// <summary>
    /// Builds the full tree: every completed app that is not an incomplete key, holding the
    /// activities that pass IsActivityValid. Apps with no valid activity are left out. As a side
    /// effect, every incomplete key is removed from DownloadManager.
    /// </summary>
    public static string GetHierarchy()
    {
      var temporaryIncompleteDownloads = GetIncompleteDownloadKeys();
      
      var offlineContentCategories = new List<OfflineContentCategory>();
      var activities = new List<Data.Activity>();

      var completedDownloads = DownloadManager.instance.completedDownloads();

      foreach (var completedDownload in completedDownloads)
      {
        if (temporaryIncompleteDownloads.Contains(completedDownload))
        {
          continue;
        }

        if (DownloadManager.instance.containsApp(completedDownload))
        {
          var app = DownloadManager.instance.getApp(completedDownload);
          // One list is reused across apps; ToArray copies it, so clearing it for the next app
          // leaves earlier apps' arrays intact.
          activities.Clear();
          foreach (var activityId in app.ActivityIds)
          {
            var activityKey = ACTIVITY_PREFIX + activityId;
            if (DownloadManager.instance.containsActivity(activityKey))
            {
              var activity = DownloadManager.instance.getActivity(activityKey);
              if (IsActivityValid(activity))
              {
                activities.Add(activity);
              }
            }
          }

          if (activities.Count > 0)
          {
            app.Activities = activities.ToArray();
            offlineContentCategories.Add(app);
          }
        }
      }

      // Removes the keys found incomplete at the start, so later checks treat them as not
      // downloaded and queue them again.
      RemoveIncompleteDownloadKeys(temporaryIncompleteDownloads);

      return JsonConvert.SerializeObject(offlineContentCategories);
    }

    /// <summary>
    /// Returns the app keys and asset keys that DownloadManager does not report through contains.
    /// The HashSet removes duplicates and makes the Contains check in GetHierarchy fast.
    /// </summary>
    public static HashSet<string> GetIncompleteDownloadKeys()
    {
      var appKeys = DownloadManager.instance.getAppKeys();
      var assetKeys = DownloadManager.instance.getAllAssetKeys();

      var keys = appKeys.Concat(assetKeys);

      var result = new HashSet<string>();

      foreach (var key in keys)
      {
        if (!DownloadManager.instance.contains(key))
        {
          result.Add(key);
        }
      }
      return result;
    }

    private static void RemoveIncompleteDownloadKeys(IEnumerable<string> keys)
    {
      foreach (var key in keys)
      {
        DownloadManager.instance.remove(key);
      }
    }

    /// <summary>
    /// An activity is valid only when all three media paths are set, all four files (icon, sound,
    /// video, info) exist, and all three asset keys are registered under its activity key.
    /// </summary>
    private static bool IsActivityValid(Data.Activity activity)
    {
      if (string.IsNullOrEmpty(activity.VideoPath) || string.IsNullOrEmpty(activity.IconPath) || string.IsNullOrEmpty(activity.SoundPath))
      {
        return false;
      }

      if (!File.Exists(activity.IconPath) || !File.Exists(activity.SoundPath) || !File.Exists(activity.VideoPath) || !File.Exists(activity.InfoPath))
      {
        return false;
      }

      if (!DownloadManager.instance.containsActivityAsset(ACTIVITY_PREFIX + activity.Id, VIDEO_PREFIX + activity.Id))
      {
        return false;
      }

      if (!DownloadManager.instance.containsActivityAsset(ACTIVITY_PREFIX + activity.Id, SOUND_PREFIX + activity.Id))
      {
        return false;
      }

      if (!DownloadManager.instance.containsActivityAsset(ACTIVITY_PREFIX + activity.Id, ICON_PREFIX + activity.Id))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Coroutine that mirrors the manifest to disk and queues missing media. The yield return null
    /// lines spread file writes and queueing across frames. Apps are handled first, then
    /// activities.
    /// </summary>
    private IEnumerator QueueDownloads(string root)
    {
      CreateDirectory(root);
      yield return null;

      // toc.json is rewritten on every run, even if no download is queued.
      File.WriteAllText(Path.Combine(root, "toc.json"), JsonConvert.SerializeObject(m_payload.m_offlineInfo));

      foreach (var oli in m_payload.m_offlineInfo)
      {
        var categoryRoot = Path.Combine(root, "categories");
        CreateDirectory(categoryRoot);
        yield return null;

        categoryRoot = Path.Combine(categoryRoot, oli.m_appLabel.Trim());
        CreateDirectory(categoryRoot);
        yield return null;

        // info.json is written before the skip check, so it is refreshed even for apps already
        // downloaded.
        File.WriteAllText(Path.Combine(categoryRoot, "info.json"), JsonConvert.SerializeObject(oli));

        // The key is the raw label, while the folder uses the trimmed one: a label " Music " gives
        // the key " Music " and the folder "Music".
        var key = oli.m_appLabel;
        var path = Path.Combine(categoryRoot, "icon.png");

        // Skipped only when the app is already recorded and its icon file exists; otherwise the
        // app record is re-added and the icon queued.
        if (DownloadManager.instance.containsApp(key) && File.Exists(path))
        {
          continue;
        }

        var appCategory = ExtractOfflineContentCategory(path, oli);
        DownloadManager.instance.addApp(key, appCategory);
        DownloadManager.instance.queue(key, WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + "/" + oli.m_iconPath, path, 2000);
        yield return null;
      }

      foreach (var activityInfoContainer in m_payload.m_activitiesInfo)
      {
        // Collects only the asset keys queued in this pass for this activity.
        var activityKeys = new List<string>();

        var contentRoot = Path.Combine(root, activityInfoContainer.m_activityInfo.m_id.ToString());
        CreateDirectory(contentRoot);
        yield return null;

        // Strips every "artwork" from the RealCdnRootUrl domain. Only the icon uses this value;
        // the sound uses the unmodified domain, and the video uses CdnContentRootUrl.
        var realCdn = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.RealCdnRootUrl).Replace("artwork", string.Empty);

        var contentInfoPath = CreateContentInfoFile(activityInfoContainer, contentRoot);
        var activity = ExtractActivity(activityInfoContainer, contentInfoPath);

        var iconKey = ICON_PREFIX + activityInfoContainer.m_activityInfo.m_id;
        var iconPath = Path.Combine(contentRoot, "icon.png");
        // IconPath is always set; SoundPath and VideoPath are set only when the manifest gives a
        // source for them.
        activity.IconPath = iconPath;

        if (DownloadManager.instance.contains(iconKey) && File.Exists(iconPath))
        {
        }
        else
        {
          activityKeys.Add(iconKey);
          DownloadManager.instance.queue(iconKey, realCdn + "/" + activityInfoContainer.m_activityInfo.m_iconOriginal, iconPath, 2000);
        }
        yield return null;

        // An activity without a sound source gets no sound key or path.
        if (!string.IsNullOrEmpty(activityInfoContainer.m_activityInfo.m_sound))
        {
          var soundKey = SOUND_PREFIX + activityInfoContainer.m_activityInfo.m_id;
          var soundPath = Path.Combine(contentRoot, "sound.mp3");

          activity.SoundPath = soundPath;

          if (DownloadManager.instance.contains(soundKey) && File.Exists(soundPath))
          {
          }
          else
          {
            activityKeys.Add(soundKey);
            DownloadManager.instance.queue(soundKey, WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.RealCdnRootUrl) + "/" + activityInfoContainer.m_activityInfo.m_sound, soundPath, 4000);
          }
        }

        yield return null;

        // Uses m_moviePathLowResolution, falling back to m_videoPathLowResolution when the first
        // is null or empty.
        var path = string.IsNullOrEmpty(activityInfoContainer.m_contentInfo.m_moviePathLowResolution) ? activityInfoContainer.m_contentInfo.m_videoPathLowResolution : activityInfoContainer.m_contentInfo.m_moviePathLowResolution;

        if (!string.IsNullOrEmpty(path))
        {
          var videoKey = VIDEO_PREFIX + activityInfoContainer.m_activityInfo.m_id;
          var videoPath = Path.Combine(contentRoot, "video.mp4");

          activity.VideoPath = videoPath;

          if (DownloadManager.instance.contains(videoKey) && File.Exists(videoPath))
          {
            
          }
          else
          {
            activityKeys.Add(videoKey);
            DownloadManager.instance.queue(videoKey, WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + "/" + path, videoPath, 5000);
          }
        }

        yield return null;

        // The activity is recorded only after its assets are queued, together with the keys queued
        // in this pass.
        DownloadManager.instance.addActivity(ACTIVITY_PREFIX + activity.Id, activity);
        DownloadManager.instance.addActivityAssets(ACTIVITY_PREFIX + activity.Id, activityKeys);
      }
    }

    /// <summary>
    /// Builds the activity record with its id, its name from m_icontext and its info path;
    /// QueueDownloads fills in the media paths afterwards.
    /// </summary>
    private static Data.Activity ExtractActivity(ActivityInfoContainer activityInfoContainer, string infoPath)
    {
      var activity = new Data.Activity()
      {
        Id = activityInfoContainer.m_activityInfo.m_id,
        Name = activityInfoContainer.m_activityInfo.m_icontext,
        InfoPath = infoPath,
      };
      return activity;
    }

    /// <summary>
    /// Serializes the whole manifest entry to info.json in the activity folder, replacing any
    /// earlier file, and returns that path.
    /// </summary>
    private static string CreateContentInfoFile(ActivityInfoContainer activityInfoContainer, string contentRoot)
    {
      var json = JsonConvert.SerializeObject(activityInfoContainer);
      var contentInfoPath = Path.Combine(contentRoot, "info.json");
      File.WriteAllText(contentInfoPath, json);
      return contentInfoPath;
    }

    /// <summary>
    /// Activity ids are copied into a new array. Activities stays null until GetHierarchy attaches
    /// the valid ones.
    /// </summary>
    private static OfflineContentCategory ExtractOfflineContentCategory(string iconPath, OfflineActivityInfo oli)
    {
      var offlineContentCategory = new OfflineContentCategory()
      {
        IconPath = iconPath,
        Name = oli.m_appLabel,
        DeeplinkPath = oli.m_deepLink,
        ActivityIds = oli.m_activityIds.ToArray(),
        Activities = null
      };
      return offlineContentCategory;
    }

    /// <summary>
    /// Creates the folder only if it is missing.
    /// </summary>
    private static void CreateDirectory(string location)
    {
      DirectoryInfo info = new DirectoryInfo(location);
      if (!info.Exists)
      {
        info.Create();
      }
    }

    private static bool IsDirectory(string location)
    {
      if (!Directory.Exists(location))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Scans the activity folder. Each media file counts only if its asset key is registered under
    /// the activity; otherwise the file is deleted so it will be downloaded again. info.json counts
    /// just by being present. All four files must be found.
    /// </summary>
    private static bool IsActivityDoneDownloading(string contentDir, int activityId)
    {
      if (!IsDirectory(contentDir))
      {
        return false;
      }

      var paths = Directory.GetFiles(contentDir);

      var hasSound = false;
      var hasVideo = false;
      var hasInfo = false;
      var hasIcon = false;

      foreach (var path in paths)
      {
        // Guards against a file removed between listing and checking; that case fails the whole
        // activity.
        if (!File.Exists(path))
        {
          return false;
        }

        var name = Path.GetFileName(path);

        if (name.Equals("sound.mp3"))
        {
          if (DownloadManager.instance.containsActivityAsset(ACTIVITY_PREFIX + activityId, SOUND_PREFIX + activityId))
          {
            hasSound = true;
          }
          else
          {
            File.Delete(path);
          }
        }

        if (name.Equals("icon.png"))
        {
          if (DownloadManager.instance.containsActivityAsset(ACTIVITY_PREFIX + activityId, ICON_PREFIX + activityId))
          {
            hasIcon = true;
          }
          else
          {
            File.Delete(path);
          }
        }

        if (name.Equals("info.json"))
        {
          hasInfo = true;
        }

        if (name.Equals("video.mp4"))
        {
          if (DownloadManager.instance.containsActivityAsset(ACTIVITY_PREFIX + activityId, VIDEO_PREFIX + activityId))
          {
            hasVideo = true;
          }
          else
          {
            File.Delete(path);
          }
        }
      }

      if (!hasSound || !hasIcon || !hasInfo || !hasVideo)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// An app folder counts as complete when it holds both icon.png and info.json. This check never
    /// consults DownloadManager.
    /// </summary>
    private static bool IsAppDoneDownloading(string contentDir, string appName)
    {
      if (!IsDirectory(contentDir))
      {
        return false;
      }

      var paths = Directory.GetFiles(contentDir);

      var hasIcon = false;
      var hasInfo = false;

      foreach (var path in paths)
      {
        if (!File.Exists(path))
        {
          return false;
        }

        var name = Path.GetFileName(path);

        if (name.Equals("icon.png"))
        {
          hasIcon = true;
        }

        if (name.Equals("info.json"))
        {
          hasInfo = true;
        }
      }

      if (!hasIcon || !hasInfo)
      {
        return false;
      }

      return true;
    }
  }
}
