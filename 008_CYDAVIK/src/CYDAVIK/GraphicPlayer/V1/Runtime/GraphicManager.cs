/*
 * Keeps one root object that survives scene loads and a list of every animation created here.
 * LoadAnimation reads the JSON text from a bundle or from Resources, deserializes it with Json.NET
 * into a JSAnimation, and wraps it in a new GraphicAnimation object on the graphic layer under
 * that root. SetCameraActive switches the cameras of all tracked animations and sets the default
 * for new ones. DestroyAnimation and ClearAll remove animations. Initialize sets the layer and
 * should run first.
 */
using System.Collections.Generic;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    /// <summary>
    /// Loads sprite animations (the JSON description, from Resources or an asset bundle) into
    /// GraphicAnimation objects on the graphic layer and keeps track of them.
    /// </summary>
    public static class GraphicManager
    {
        private static readonly List<GraphicAnimation> s_animations = new List<GraphicAnimation>();
        private static GameObject s_root;

        public static int layer { get; private set; }

        public static bool isCameraActive { get; private set; } = true;

        public static void Initialize(int graphicLayer)
        {
            layer = graphicLayer;
            if (s_root == null)
            {
                s_root = new GameObject("GraphicManager");
                // DontDestroyOnLoad keeps the root, and every animation under it, across scene
                // loads.
                Object.DontDestroyOnLoad(s_root);
            }
        }

        public static void SetCameraActive(bool active)
        {
            isCameraActive = active;
            foreach (var animation in s_animations)
            {
                if (animation != null)
                {
                    // GetCamera creates a camera for any animation that had none yet, so after
                    // this call every tracked animation has one.
                    animation.GetCamera().enabled = active;
                }
            }
        }

        /// <summary>
        /// The animation described by the JSON at the path; an empty one when there is none.
        /// </summary>
        public static GraphicAnimation LoadAnimation(string path, AssetBundle bundle = null)
        {
            if (s_root == null)
            {
                // Lazy start keeps the current layer, which is 0 if Initialize never ran.
                Initialize(layer);
            }
            TextAsset json = bundle != null ? bundle.LoadAsset<TextAsset>(path) : Resources.Load<TextAsset>(path);
            JSAnimation data = null;
            if (json != null)
            {
                data = JsonConvert.DeserializeObject<JSAnimation>(json.text);
            }
            else
            {
                // A missing asset still produces an object holding an empty JSAnimation, so
                // callers always get a non-null animation.
                Debug.LogError("GraphicManager: no animation at " + path);
            }
            var go = new GameObject(path);
            go.layer = layer;
            go.transform.SetParent(s_root.transform, false);
            var animation = go.AddComponent<GraphicAnimation>();
            animation.Initialize(data ?? new JSAnimation());
            s_animations.Add(animation);
            return animation;
        }

        public static List<GraphicAnimation> LoadBatch(string[] paths)
        {
            var result = new List<GraphicAnimation>();
            foreach (var path in paths)
            {
                // Always loads from Resources; assets in a bundle need LoadAnimation with that
                // bundle.
                result.Add(LoadAnimation(path));
            }
            return result;
        }

        public static void DestroyAnimation(GraphicAnimation animation)
        {
            // Removed from the list first, so an entry whose object was already destroyed
            // elsewhere is still dropped.
            s_animations.Remove(animation);
            if (animation != null)
            {
                Object.Destroy(animation.gameObject);
            }
        }

        public static void ClearAll()
        {
            // Iterates a copy because DestroyAnimation removes entries from s_animations.
            foreach (var animation in s_animations.ToArray())
            {
                DestroyAnimation(animation);
            }
        }
    }
}
