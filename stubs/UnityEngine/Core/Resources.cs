// Stand-in for the Unity engine: Resources (the parts' Resources/ folders; registered prefabs; blank art for what is missing), TextAsset, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null)
                     ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } }).FirstOrDefault(x => x.Name == className);
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public void SetDirty() { }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = Encoding.UTF8.GetBytes(m_Text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => m_Text ?? (m_Text = Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'));
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static List<string> s_Roots;
        internal static int s_BuildingPrefab;
        static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".yml", ".fnt", ".md" };

        static Resources() { EngineLoop.Resetting += () => s_Cache.Clear(); }

        /// <summary>Stand-in only: what Resources.Load(path) gives for a prefab: <paramref name="make"/> builds it once, as an asset (not in any scene, no messages run).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> make) { s_Prefabs[Norm(path)] = make; s_Cache.Remove(Norm(path) + "|prefab"); }

        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        /// <summary>
        /// The Resources/ folders: this machine's own build settings (Resources/ under the data root, where the host writes the
        /// config that points at the server stand-in), then the parts' beside the program, else in the source tree.
        /// </summary>
        internal static List<string> Roots
        {
            get
            {
                if (s_Roots != null) return s_Roots;
                List<string> roots = new List<string>();
                string dir = AppContext.BaseDirectory;
                roots.Add(Path.Combine(Application.DataRoot, "Resources"));
                roots.AddRange(PartFolders(dir, "Resources"));
                for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "CYDAVIK.csproj"))) { roots.AddRange(PartFolders(d.FullName, "Resources")); break; }
                return s_Roots = roots;
            }
        }
        internal static IEnumerable<string> PartFolders(string dir, string name)
        {
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetDirectories(dir, "0*_*").OrderBy(x => x).Select(p => Path.Combine(p, name)).Where(Directory.Exists);
        }

        static string FindFile(string path)
        {
            path = Norm(path);
            string dirPart = Path.GetDirectoryName(path) ?? "", file = Path.GetFileName(path);
            foreach (string root in Roots)
            {
                string d = Path.Combine(root, dirPart);
                if (!Directory.Exists(d)) continue;
                // A file is picked by name alone: the first non-meta file in that folder whose
                // name without extension matches. With foo.png beside foo.txt,
                // Load<TextAsset>("foo") may get the image and return null, where Unity picks the
                // asset whose type fits.
                string hit = Directory.GetFiles(d).Where(f => !f.EndsWith(".meta")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file)
                             ?? (File.Exists(Path.Combine(d, file)) ? Path.Combine(d, file) : null);
                if (hit != null) return hit;
            }
            return null;
        }

        static bool IsText(string file) => TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());

        /// <summary>Optional: another stand-in file may implement this to read art files (images, sounds) into its own types.</summary>
        static partial void LoadArtFile(string file, Type type, ref Object result);

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Norm(path);
            bool wantsGameObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if ((wantsGameObject || type == typeof(Object)) && s_Prefabs.TryGetValue(key, out Func<GameObject> make))
                return FromGameObject(Cached(key + "|prefab", () => BuildAsset(make)), type);
            string file = FindFile(key);
            if (file != null && IsText(file) && (type == typeof(Object) || type == typeof(TextAsset)))
                return Cached(key + "|text", () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
            if (type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            // A path that matches nothing still gives something here: a blank GameObject named
            // after the path for GameObject or Object requests, and below that a placeholder for
            // other types. Unity's Resources.Load returns null instead.
            if (type == typeof(Object) || wantsGameObject)
                return FromGameObject(Cached(key + "|prefab", () => BuildAsset(() => new GameObject(Path.GetFileName(key)))), type);
            return Cached(key + "|" + type.FullName, () =>
            {
                Object art = null;
                if (file != null) LoadArtFile(file, type, ref art);
                art = art ?? PlaceholderFactory.Create(type);
                art.name = Path.GetFileName(key);
                return art;
            });
        }

        static Object FromGameObject(Object asset, Type type)
        {
            GameObject go = (GameObject)asset;
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return go.GetComponent(type);
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (s_Cache.TryGetValue(key, out Object o) && Object.IsAlive(o)) return o;
            return s_Cache[key] = make();
        }

        /// <summary>Builds a prefab: the GameObjects made meanwhile are assets (never active in a scene; Instantiate brings them to life).</summary>
        internal static GameObject BuildAsset(Func<GameObject> make)
        {
            s_BuildingPrefab++;
            try { return make(); }
            finally { s_BuildingPrefab--; }
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string key = Norm(path);
            List<Object> result = new List<Object>();
            HashSet<string> seen = new HashSet<string>();
            foreach (string root in Roots)
            {
                string d = Path.Combine(root, key);
                if (!Directory.Exists(d)) continue;
                foreach (string f in Directory.GetFiles(d, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f))
                {
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!seen.Add(rel)) continue;
                    Object o = Load(rel, systemTypeInstance);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o)) result.Add(o);
                }
            }
            foreach (string p in s_Prefabs.Keys.Where(p => p.StartsWith(key + "/") || key.Length == 0).ToList())
            {
                Object o = Load(p, systemTypeInstance);
                if (o != null && seen.Add(p)) result.Add(o);
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is loaded synchronously inside this call, unlike Unity's background load; only
        /// the completion is deferred, posted to EngineLoop.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Load(path, type);
            EngineLoop.Post(r.SetDone);
            return r;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object => (T)GetBuiltinResource(typeof(T), path);
        public static Object GetBuiltinResource(Type type, string path) => Cached("builtin|" + path + "|" + type.FullName, () => { Object o = PlaceholderFactory.Create(type); o.name = Path.GetFileNameWithoutExtension(path); return o; });

        /// <summary>
        /// Does nothing in this stub. Unity frees the asset's loaded data, while here the object
        /// stays in s_Cache and later loads return it.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.Post(op.SetDone);
            return op;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Only what this stub tracks is found: GameObjects and their components, ScriptableObjects
        /// and the Resources cache. Other runtime-made objects, such as a new Material, are missed,
        /// while Unity's FindObjectsOfTypeAll returns every loaded object of the type.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type) => Registry.Find(type, true, true).Concat(s_Cache.Values.Where(o => Object.IsAlive(o) && type.IsInstanceOfType(o) && !(o is GameObject))).Distinct().ToArray();
    }
}
