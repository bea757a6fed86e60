// Stand-in for spine-unity (Spine.Unity): the data assets built from exported text, and SkeletonGraphic, a UI graphic whose AnimationState runs on the player loop.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public string atlasText;
        public Texture2D[] textures;
        public Material[] materials;

        public static AtlasAsset CreateRuntimeInstance(string atlasText, Texture2D[] textures, Material material, bool initialize)
        {
            var atlas = CreateInstance<AtlasAsset>();
            atlas.atlasText = atlasText;
            atlas.textures = textures;
            atlas.materials = new[] { material };
            return atlas;
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public float scale = 0.01f;
        public float defaultMix;
        public string skeletonJsonText;
        private SkeletonData m_Data;

        /// <summary>Reads the skeleton JSON (at the given scale) with its atlas; null when the text is not a skeleton export.</summary>
        public static SkeletonDataAsset CreateRuntimeInstance(string skeletonText, AtlasAsset atlasAsset, bool initialize, float scale = 0.01f)
        {
            var asset = CreateInstance<SkeletonDataAsset>();
            asset.skeletonJsonText = skeletonText;
            asset.atlasAssets = new[] { atlasAsset };
            asset.scale = scale;
            if (initialize && asset.GetSkeletonData(true) == null) return null;
            return asset;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (m_Data != null) return m_Data;
            try { m_Data = SkeletonData.FromJson(skeletonJsonText, scale); }
            catch (Newtonsoft.Json.JsonException e) { if (!quiet) Debug.LogError("Error reading skeleton JSON file for SkeletonData asset: " + name + "\n" + e.Message); }
            return m_Data;
        }
    }

    /// <summary>Builds its skeleton and AnimationState from skeletonDataAsset (a blank one when none is set; starting animation included) and advances the state each frame.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        protected Skeleton skeleton;
        protected Spine.AnimationState state;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public SkeletonData SkeletonData { get { Initialize(false); return skeleton == null ? null : skeleton.Data; } }
        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }
        public bool IsValid { get { return skeleton != null; } }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        /// <summary>The asset the skeleton was built from: the blank one made in Awake gives way to an asset set later.</summary>
        SkeletonDataAsset m_InitializedFrom;

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite && m_InitializedFrom == skeletonDataAsset) return;
            if (skeletonDataAsset == null) skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            m_InitializedFrom = skeletonDataAsset;
            skeleton = new Skeleton(data);
            state = new Spine.AnimationState(new AnimationStateData(data) { DefaultMix = skeletonDataAsset.defaultMix });
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        protected virtual void Update()
        {
            if (state != null) state.Update(Time.deltaTime * timeScale);
        }
    }
}
