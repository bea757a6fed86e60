namespace CYDAVIK.Bundles.V2 {
    /// <summary>
    /// Everything needed to download one bundle: where it is, how it is cached and checked.
    /// The server sends it under the "manifest" key of each bundle info entry.
    /// </summary>
    public class BundleManifest {
        public string Name;
        public string Key;
        public string Url;
        public bool IsRequired;
        public int StoragePriority;
        public uint Crc;
        public int Version;
        public PackageType PackageType;
        public string[] labels;
        public bool isPermanent;
        public string variance;
        public string unityVersion;
    }
}
