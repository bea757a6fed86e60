// Stand-in for GAF (GAF.Core, GAFInternal.*): a movie clip that plays its asset's frame sequences on the player loop and fires its stop event.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GAFInternal.Core
{
    public enum GAFWrapMode { Once = 0, Loop = 1 }

    public delegate void GAFMovieClipCallback(IGAFMovieClip clip);

    public interface IGAFMovieClip
    {
        void play();
        void pause();
        void stop();
        bool isPlaying();
        float duration();
    }

    [Serializable]
    public class GAFMovieClipSettings
    {
        public bool playAutomatically = true;
        public GAFWrapMode wrapMode = GAFWrapMode.Loop;
        public float targetFPS = 30f;
    }

    /// <summary>One named run of frames (1-based, both ends included).</summary>
    [Serializable]
    public class GAFSequenceData
    {
        public string name;
        public uint startFrame, endFrame;
        public GAFSequenceData(string name, uint startFrame, uint endFrame) { this.name = name; this.startFrame = startFrame; this.endFrame = endFrame; }
    }

    /// <summary>The converted animation: its sequences per timeline (a blank asset holds one 30-frame "Default" sequence).</summary>
    public class GAFAnimationAsset : ScriptableObject
    {
        public List<GAFSequenceData> sequences = new List<GAFSequenceData> { new GAFSequenceData("Default", 1, 30) };
        public bool texturesLoaded = true;

        /// <summary>
        /// timelineID is ignored in this stub, so every timeline answers with the one shared
        /// sequence list, while a GAF asset keeps its sequences per timeline.
        /// </summary>
        public List<string> getSequenceIDs(int timelineID)
        {
            var ids = new List<string>();
            foreach (var s in sequences) ids.Add(s.name);
            return ids;
        }

        public GAFSequenceData getSequence(string id) { return sequences.Find(s => s.name == id); }

        public void dropLoadedTexturesReferences() { texturesLoaded = false; }
    }
}

namespace GAFInternal.Assets
{
    /// <summary>A texture atlas resource of an animation.</summary>
    public class GAFTexturesResourceInternal : ScriptableObject
    {
        public string assetPath;
    }
}

namespace GAF.Core
{
    using GAFInternal.Assets;
    using GAFInternal.Core;

    /// <summary>Plays the current sequence at settings.targetFPS while playing; Once stops at the last frame, Loop wraps.</summary>
    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        [SerializeField] private GAFAnimationAsset m_GAFAsset;
        [SerializeField] private GAFMovieClipSettings m_Settings = new GAFMovieClipSettings();
        [SerializeField] private int m_TimelineID;
        /// <summary>Stand-in only: the converted asset's sequences as host data gives them, "name first last" separated by ';'.</summary>
        [SerializeField] private string m_Sequences;

        private GAFSequenceData m_Sequence;
        private uint m_Frame = 1;
        private bool m_Playing;
        private float m_Elapsed;
        private bool m_Loaded;
        private readonly Dictionary<string, Material> m_SharedMaterials = new Dictionary<string, Material>();

        public event GAFMovieClipCallback on_stop_play;

        public GAFAnimationAsset asset
        {
            get { if (m_GAFAsset == null) m_GAFAsset = ScriptableObject.CreateInstance<GAFAnimationAsset>(); return m_GAFAsset; }
            set { m_GAFAsset = value; m_Sequence = null; }
        }
        public GAFMovieClipSettings settings { get { return m_Settings; } }
        public int timelineID { get { return m_TimelineID; } }
        public bool isLoaded { get { return m_Loaded; } }
        public uint internalFrameNumber { get { return m_Frame; } }

        private GAFSequenceData Sequence
        {
            get
            {
                if (m_Sequence == null) m_Sequence = asset.sequences.Count > 0 ? asset.sequences[0] : new GAFSequenceData("Default", 1, 1);
                return m_Sequence;
            }
        }

        protected virtual void Awake()
        {
            if (!string.IsNullOrEmpty(m_Sequences))
                asset.sequences = new List<string>(m_Sequences.Split(';')).ConvertAll(s => s.Split(' ')).ConvertAll(p => new GAFSequenceData(p[0], uint.Parse(p[1]), uint.Parse(p[2])));
            m_Loaded = true; m_Frame = Sequence.startFrame;
        }
        protected virtual void Start() { if (m_Settings.playAutomatically) play(); }

        public void play() { m_Playing = true; }
        public void pause() { m_Playing = false; }
        public bool isPlaying() { return m_Playing; }

        public void stop()
        {
            m_Playing = false;
            m_Frame = Sequence.startFrame;
            m_Elapsed = 0f;
            if (on_stop_play != null) on_stop_play(this);
        }

        public void setAnimationWrapMode(GAFWrapMode mode) { m_Settings.wrapMode = mode; }

        public void setSequence(string sequenceName, bool playImmediately = false)
        {
            var seq = asset.getSequence(sequenceName);
            if (seq == null) { Debug.LogError("GAFMovieClip: no sequence named " + sequenceName); return; }
            m_Sequence = seq;
            m_Frame = seq.startFrame;
            m_Elapsed = 0f;
            if (playImmediately) play();
        }

        /// <summary>Seconds the current sequence lasts at the target frame rate.</summary>
        public float duration() { return (Sequence.endFrame - Sequence.startFrame + 1) / Mathf.Max(1f, m_Settings.targetFPS); }

        public void gotoAndStop(uint frameNumber) { SetFrame(frameNumber); m_Playing = false; }
        public void gotoAndPlay(uint frameNumber) { SetFrame(frameNumber); m_Playing = true; }

        private void SetFrame(uint frameNumber)
        {
            m_Frame = Math.Min(Math.Max(frameNumber, Sequence.startFrame), Sequence.endFrame);
            m_Elapsed = 0f;
        }

        /// <summary>
        /// Nothing in this stub ever adds to this dictionary, so it stays empty, whereas GAF's clip
        /// gives the materials its atlases use.
        /// </summary>
        public Dictionary<string, Material> getSharedMaterials() { return m_SharedMaterials; }

        protected virtual void Update()
        {
            if (!m_Playing) return;
            float step = 1f / Mathf.Max(1f, m_Settings.targetFPS);
            m_Elapsed += Time.deltaTime;
            while (m_Playing && m_Elapsed >= step)
            {
                m_Elapsed -= step;
                if (m_Frame < Sequence.endFrame) { m_Frame++; continue; }
                if (m_Settings.wrapMode == GAFWrapMode.Loop) { m_Frame = Sequence.startFrame; continue; }
                m_Playing = false;
                if (on_stop_play != null) on_stop_play(this);
            }
        }
    }

    /// <summary>A clip driven by an Animator; reload() loads the textures of its animation asset (the resource named after it),
    /// through the custom delegate when set.</summary>
    public class GAFAnimator : MonoBehaviour
    {
        [SerializeField] private GAFAnimationAsset m_GAFAsset;
        public Func<string, GAFTexturesResourceInternal> customGetResourceDelegate;
        public bool useCustomDelegate;
        public GAFTexturesResourceInternal resource;

        public GAFAnimationAsset asset { get { return m_GAFAsset; } set { m_GAFAsset = value; } }

        public void reload()
        {
            // Without the delegate this stub loads nothing and leaves resource null, while GAF's
            // animator falls back to its own lookup of the textures resource.
            resource = useCustomDelegate && customGetResourceDelegate != null ? customGetResourceDelegate(m_GAFAsset.name) : null;
        }
    }
}
