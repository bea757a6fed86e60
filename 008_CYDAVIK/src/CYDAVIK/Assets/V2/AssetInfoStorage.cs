/*
 * Parses a JSON list of bundle descriptions and indexes it by path, so callers can ask whether a
 * bundle exists and fetch its description. The constructor keeps the raw text in content, then
 * runs ParseJson and ListToMap in that order. ParseJson rewrites each pathToBundle, so lookups
 * must use the rewritten form. When the text is empty or fails to parse, bundleMapDescription
 * stays null, and both query methods log an error and return false or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Bundles.V2;

namespace CYDAVIK.Assets.V2
{
    public class AssetInfoStorage
    {
        private List<BundleDescription> bundleDescriptions { get; set; }

        public Dictionary<string, BundleDescription> bundleMapDescription { get; set; }

        public string content { get; set; }

        public AssetInfoStorage(string fileContentWithBundlefileName)
        {
            content = fileContentWithBundlefileName;

            if (String.IsNullOrEmpty(fileContentWithBundlefileName))
            {
                Debug.LogWarning("Can not parse bundle info");
                return;
            }

            ParseJson(fileContentWithBundlefileName);

            if (bundleDescriptions != null)
            {
                bundleMapDescription = ListToMap(bundleDescriptions);
            }

            if (bundleMapDescription == null)
            {
                UnityEngine.Debug.LogError("Info about bundles is null");
            }
        }

        private void ParseJson(string fileContentWithBundlefileName)
        {
            try
            {
                // JSON "null" yields a null list, which makes the foreach throw; the catch then
                // leaves bundleDescriptions null as well.
                bundleDescriptions = JsonConvert.DeserializeObject<List<BundleDescription>>(fileContentWithBundlefileName);
                foreach (var step in bundleDescriptions)
                {
                    // The "./" becomes the platform folder, and the text after the first '.' moves
                    // into keyTemp: "./ui/shop.bundle" becomes pathToBundle "Android/ui/shop" with
                    // keyTemp "bundle".
                    step.pathToBundle = step.pathToBundle.Replace("./", AssetPathConfig.instance.plafformFolderName + "/");

                    String[] splitPath = step.pathToBundle.Split('.');
                    step.pathToBundle = splitPath[0];
                    // A path without '.' throws here; the catch logs and drops the whole list.
                    step.keyTemp = splitPath[1];
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                bundleDescriptions = null;
            }
        }

        private Dictionary<string, BundleDescription> ListToMap(List<BundleDescription> list)
        {
            Dictionary<string, BundleDescription> bundleMapDescription = new Dictionary<string, BundleDescription>();

            // A null list throws here, and so does a duplicate path, because
            // Add rejects keys already present.
            foreach (BundleDescription step in list)
            {
                // The constructor does not catch exceptions from this method, so a duplicate path
                // escapes to whoever creates the storage.
                bundleMapDescription.Add(step.pathToBundle,step);
            }

            return bundleMapDescription;
        }

        public bool IsFileExist(string fileName)
        {

            if (bundleMapDescription == null)
            {
                UnityEngine.Debug.LogError("Can not check exist file or not because bundel bundleMapDescription is empty");
                return false;
            }

            // A null fileName throws from ContainsKey; GetDescritption checks for null before its
            // lookup for that reason.
            return (bundleMapDescription.ContainsKey(fileName));

        }

        public BundleDescription GetDescritption(string fileName)
        {
            if (bundleMapDescription == null)
            {
                UnityEngine.Debug.LogError("Can not check exist file or not because bundel bundleMapDescription is empty");
                return null;
            }

            if (fileName == null)
            {
                UnityEngine.Debug.LogError("file name can not be null");
                return null;
            }

            BundleDescription result = null;

            // TryGetValue leaves result null for an unknown name, so a missing bundle returns null
            // without any log.
            bundleMapDescription.TryGetValue(fileName, out result);

            return result;
        }
    }
}
