/*
 * Holds a manifest, system metadata and a dictionary of packages keyed by name. Both Initialize
 * overloads set only the manifest and metadata, from JSON or from objects, and leave the
 * dictionary alone. AddPackage registers a package and appends its metadata to the manifest,
 * creating the manifest on demand. GetBundlePackage looks a package up and casts it to the
 * requested subclass.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;


namespace CYDAVIK.Core.V1.Bundles
{
    public class BundledSystem 
    {

        protected BundledSystemManifest m_manifest;

        protected BundledSystemMetadata m_metadata;

        protected Dictionary<string, BundlePackage> m_packages = new Dictionary<string, BundlePackage>();

        public BundledSystem()
        {

        }

        public BundledSystemManifest manifest
        {
            get { return m_manifest; }
        }

        public BundledSystemMetadata metadata
        {
            get { return m_metadata; }
        }

        public Dictionary<string, BundlePackage> packages
        {
            get { return m_packages; }
        }

        public void Initialize(string manifestJson, string metadataJson)
        {
            // Replaces any earlier manifest, so metadata appended by earlier AddPackage calls
            // leaves the manifest while those packages stay in the dictionary.
            m_manifest = JsonConvert.DeserializeObject<BundledSystemManifest>(manifestJson);
            m_metadata = JsonConvert.DeserializeObject<BundledSystemMetadata>(metadataJson);
        }

        public void Initialize(BundledSystemManifest manifest, BundledSystemMetadata metadata)
        {
            m_manifest = manifest;
            m_metadata = metadata;
        }

        public void AddPackage(string name, BundlePackage package, BundlePackageMetadata packageMetadata)
        {
            // The check runs before anything is changed, so a rejected name changes neither the
            // dictionary nor the manifest.
            if(m_packages.ContainsKey(name))
            {
                Debug.LogError("Already has key:" + name);
                return;
            }

            m_packages.Add(name, package);

            if(m_manifest == null)
            {
                m_manifest = new BundledSystemManifest();
            }

            // Appends without checking for duplicates or null, so manifest entries and dictionary
            // entries are not paired one to one.
            manifest.m_packages.Add(packageMetadata);
        }

        public T GetBundlePackage<T>(string packageName) where T : BundlePackage
        {
            if(packages.ContainsKey(packageName))
            {
                // Returns null, with no log, when the stored package is another subclass.
                return packages[packageName] as T;
            }

            Debug.LogError("Package not found:" + packageName);
            return null;
        }
    }
}
