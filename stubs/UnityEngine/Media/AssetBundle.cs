// Stand-in for the Unity engine: AssetBundle over a folder or a zip archive of asset files (Unity's own bundle format is not read:
// any other data gives an empty bundle); a missing file gives null. Assets are read by ArtFiles; prefabs come back as blank GameObjects.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle => m_Bundle;
    }
    public partial class AssetBundle : Object
    {
        /// <summary>
        /// What LoadAssetAsync gives. Nested here rather than in UnityEngine itself, because the app holds a class of the same
        /// name (CYDAVIK.Assets.V2) that files importing both namespaces mean.
        /// </summary>
        public partial class AssetBundleRequest : AsyncOperation
        {
            internal Object[] m_Assets = new Object[0];
            public Object asset => m_Assets.FirstOrDefault();
            public Object[] allAssets => m_Assets;
        }

        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        static AssetBundle() { EngineLoop.Resetting += () => s_Loaded.Clear(); }
        /// <summary>Asset name (lower case, '/'-separated) → its bytes.</summary>
        readonly Dictionary<string, Func<byte[]>> m_Entries = new Dictionary<string, Func<byte[]>>();
        readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();
        string m_Source;
        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path) => LoadFromFile(path, 0, 0);
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path, crc, 0);
        /// <summary>
        /// In this stub crc and offset are ignored, so there is no CRC check and the whole file is
        /// read from its start. Unity checks a non-zero crc against the bundle and begins reading
        /// at offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            string full = string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path);
            if (full == null || (!File.Exists(full) && !Directory.Exists(full)))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (s_Loaded.Any(b => b && b.m_Source == full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { m_Source = full, name = Path.GetFileName(full) };
            if (Directory.Exists(full))
                foreach (string f in Directory.GetFiles(full, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")))
                {
                    string file = f;
                    bundle.m_Entries[Path.GetRelativePath(full, f).Replace('\\', '/').ToLowerInvariant()] = () => File.ReadAllBytes(file);
                }
            else bundle.ReadZip(File.ReadAllBytes(full));
            s_Loaded.Add(bundle);
            return bundle;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, 0);
        /// <summary>
        /// crc is ignored here. Unity rejects a bundle whose CRC does not match a non-zero crc.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            if (binary == null) throw new ArgumentNullException(nameof(binary));
            var bundle = new AssetBundle { name = "" };
            bundle.ReadZip(binary);
            s_Loaded.Add(bundle);
            return bundle;
        }
        /// <summary>
        /// The bundle is loaded synchronously during this call, and EngineLoop.Post only marks the
        /// request done. Unity does the loading itself in the background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Finish(new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path) });
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => LoadFromFileAsync(path);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) => LoadFromFileAsync(path);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Finish(new AssetBundleCreateRequest { m_Bundle = LoadFromMemory(binary) });
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => LoadFromMemoryAsync(binary);
        /// <summary>
        /// The whole stream is copied into memory at once. Unity reads from the stream as it loads.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream) { using (var ms = new MemoryStream()) { stream.CopyTo(ms); return LoadFromMemory(ms.ToArray()); } }
        static T Finish<T>(T op) where T : AsyncOperation { EngineLoop.Post(op.SetDone); return op; }

        void ReadZip(byte[] data)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries.Where(e => e.Length > 0 || !e.FullName.EndsWith("/")))
                    {
                        using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); byte[] b = ms.ToArray(); m_Entries[e.FullName.Replace('\\', '/').ToLowerInvariant()] = () => b; }
                    }
            }
            catch (InvalidDataException) { }
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.Where(b => b).ToArray();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.ToArray()) if (b) b.Unload(unloadAllObjects); }

        public bool isStreamedSceneAssetBundle => m_Entries.Keys.Any(k => k.EndsWith(".unity"));
        public Object mainAsset => null;
        public string[] GetAllAssetNames() => m_Entries.Keys.Where(k => !k.EndsWith(".unity")).OrderBy(k => k).ToArray();
        public string[] GetAllScenePaths() => m_Entries.Keys.Where(k => k.EndsWith(".unity")).OrderBy(k => k).ToArray();
        /// <summary>Finds an asset by its full name or by its file name with or without extension (case-insensitive, as Unity does).</summary>
        string Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string n = name.Replace('\\', '/').ToLowerInvariant();
            return m_Entries.Keys.FirstOrDefault(k => k == n)
                ?? m_Entries.Keys.FirstOrDefault(k => Path.GetFileName(k) == n || k.EndsWith("/" + n))
                ?? m_Entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k) == n || k.Substring(0, k.Length - Path.GetExtension(k).Length).EndsWith("/" + n));
        }
        public bool Contains(string name) => Find(name) != null;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("The input asset name cannot be empty.");
            string key = Find(name);
            if (key == null) return null;
            // Assets of one name and different types (a texture and its text config) are told apart by the type asked for.
            return Load(key, type ?? typeof(Object)) ?? m_Entries.Keys.Where(k => k != key && Path.GetFileNameWithoutExtension(k) == Path.GetFileNameWithoutExtension(key))
                .Select(k => Load(k, type ?? typeof(Object))).FirstOrDefault(o => o != null);
        }
        Object Load(string key, Type type)
        {
            string cacheKey = key + "|" + type.FullName;
            if (m_Cache.TryGetValue(cacheKey, out Object o) && o) return o;
            if (key.EndsWith(".prefab") && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                // A prefab file holding the path of a registered prefab (its art as data) gives that prefab.
                string named = System.Text.Encoding.UTF8.GetString(m_Entries[key]()).Trim();
                var go = Resources.HasPrefab(named) ? Resources.Load<GameObject>(named) : Resources.BuildAsset(() => new GameObject(Path.GetFileNameWithoutExtension(key)));
                o = type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
            }
            // An asset file naming its ScriptableObject's class (as Unity's names its script) gives a blank one of that class.
            else if (key.EndsWith(".asset") && typeof(AssetBundle).Assembly.GetType(System.Text.Encoding.UTF8.GetString(m_Entries[key]()).Trim()) is Type script
                && typeof(ScriptableObject).IsAssignableFrom(script)) { o = ScriptableObject.CreateInstance(script); o.name = Path.GetFileNameWithoutExtension(key); }
            else o = ArtFiles.FromBytes(m_Entries[key](), key, type);
            if (o != null && !type.IsInstanceOfType(o)) o = null;
            if (o != null) m_Cache[cacheKey] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var o = LoadAsset(name, type);
            return Finish(new AssetBundleRequest { m_Assets = o != null ? new[] { o } : new Object[0] });
        }
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).OfType<T>().ToArray();
        public Object[] LoadAllAssets(Type type) => GetAllAssetNames().Select(k => Load(k, type)).Where(o => o != null).ToArray();
        public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
        public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));
        public AssetBundleRequest LoadAllAssetsAsync(Type type) => Finish(new AssetBundleRequest { m_Assets = LoadAllAssets(type) });

        /// <summary>Unloads the bundle (it becomes null); with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_Cache.Values) if (o) DestroyImmediate(o, true);
            m_Cache.Clear();
            s_Loaded.Remove(this);
            DestroyImmediate(this, true);
        }
    }

    /// <summary>There is no download cache in the stand-in (LoadFromCacheOrDownload always downloads).</summary>
    public static partial class Caching
    {
        public static bool ready => true;
        public static bool compressionEnabled { get; set; } = true;
        public static int cacheCount => 1;
        public static bool ClearCache() => true;
        public static bool ClearCache(int expiration) => true;
    }
}
