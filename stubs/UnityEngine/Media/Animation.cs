// Stand-in for the Unity engine: animation — Animator (parameters kept; the current state's time grows on the player loop),
// legacy Animation/AnimationState/AnimationClip (clips play for their length and fire their events), AnimationCurve, controllers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimationEventSource { NoSource = 0, Legacy = 1, Animator = 2 }

    public class Motion : Object
    {
        public virtual float averageDuration => 0f;
        public bool isLooping { get; set; }
        public bool legacy { get; set; }
    }

    public sealed partial class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;
        public AnimationState animationState { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
        public bool isFiredByLegacy => animationState != null;
        public bool isFiredByAnimator => animationState == null;
        internal void Fire(GameObject go)
        {
            if (!go || string.IsNullOrEmpty(functionName)) return;
            object arg = objectReferenceParameter != null ? objectReferenceParameter : stringParameter != "" ? stringParameter : floatParameter != 0f ? floatParameter : intParameter != 0 ? (object)intParameter : this;
            go.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public sealed partial class AnimationClip : Motion
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        readonly List<(string path, Type type, string prop, AnimationCurve curve)> m_Curves = new List<(string, Type, string, AnimationCurve)>();
        public AnimationClip() { }
        /// <summary>The last key time of its curves (0 for an empty clip, as in Unity).</summary>
        public float length => m_Curves.Count == 0 ? 0f : m_Curves.Max(c => c.curve.length > 0 ? c.curve[c.curve.length - 1].time : 0f);
        public override float averageDuration => length;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }
        public bool empty => m_Curves.Count == 0;
        public bool humanMotion => false;
        public AnimationEvent[] events { get => m_Events.OrderBy(e => e.time).ToArray(); set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { if (evt != null) m_Events.Add(evt); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.prop == propertyName);
            if (curve != null) m_Curves.Add((relativePath, type, propertyName, curve));
        }
        public void ClearCurves() => m_Curves.Clear();
        public void EnsureQuaternionContinuity() { }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public partial struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; inWeight = outWeight = 1f / 3f; weightedMode = WeightedMode.None; tangentMode = 0; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float inWeight { get; set; }
        public float outWeight { get; set; }
        public WeightedMode weightedMode { get; set; }
        public int tangentMode { get; set; }
    }
    public enum WeightedMode { None = 0, In = 1, Out = 2, Both = 3 }

    [Serializable]
    public partial class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => m_Keys.ToArray(); set { m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); } }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            int i = m_Keys.FindIndex(k => k.time > key.time); if (i < 0) i = m_Keys.Count;
            m_Keys.Insert(i, key); return i;
        }
        public int MoveKey(int index, Keyframe key) { m_Keys.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) => m_Keys.RemoveAt(index);
        public void SmoothTangents(int index, float weight) { }
        /// <summary>Hermite interpolation between keys; outside the keys the curve wraps by its modes (clamped by default).</summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time, span = t1 - t0;
            if (span > 0f && (time < t0 || time > t1))
            {
                WrapMode m = time < t0 ? preWrapMode : postWrapMode;
                if (m == WrapMode.Loop) time = t0 + Mathf.Repeat(time - t0, span);
                else if (m == WrapMode.PingPong) time = t0 + Mathf.PingPong(time - t0, span);
            }
            if (time <= t0) return m_Keys[0].value;
            if (time >= t1) return m_Keys[n - 1].value;
            int i = 0; while (m_Keys[i + 1].time < time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tan = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tan), new Keyframe(timeEnd, valueEnd, tan, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => timeStart == timeEnd ? new AnimationCurve(new Keyframe(timeStart, valueStart)) : new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
    }

    public partial class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();
        /// <summary>The state machine's transitions, each "From>To" (when From's clip has played to its end) or "From>To?Param"
        /// (when the trigger Param is set, which it uses up, or the bool Param is true); From "Any" is any state.</summary>
        internal readonly List<string> m_Transitions = new List<string>();
        public RuntimeAnimatorController() { }
        public virtual AnimationClip[] animationClips => m_Clips.ToArray();
    }

    public partial class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<AnimationClip, AnimationClip> m_Overrides = new Dictionary<AnimationClip, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public int overridesCount => runtimeAnimatorController != null ? runtimeAnimatorController.animationClips.Length : 0;
        AnimationClip Original(string name) => runtimeAnimatorController?.animationClips.FirstOrDefault(c => c && c.name == name);
        public AnimationClip this[string name]
        {
            get { var o = Original(name); return o == null ? null : this[o]; }
            set { var o = Original(name); if (o != null) this[o] = value; }
        }
        public AnimationClip this[AnimationClip clip]
        {
            get => clip != null && m_Overrides.TryGetValue(clip, out var c) ? c : clip;
            set { if (clip == null) return; if (value == null) m_Overrides.Remove(clip); else m_Overrides[clip] = value; }
        }
        public override AnimationClip[] animationClips => runtimeAnimatorController == null ? new AnimationClip[0] : runtimeAnimatorController.animationClips.Select(c => this[c]).ToArray();
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            if (runtimeAnimatorController != null)
                foreach (var c in runtimeAnimatorController.animationClips) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, m_Overrides.TryGetValue(c, out var o) ? o : null));
        }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides) { foreach (var kv in overrides) this[kv.Key] = kv.Value; }
    }

    public partial struct AnimatorStateInfo
    {
        internal int m_Name, m_FullPath, m_Tag; internal float m_Time, m_Length, m_Speed; internal bool m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_FullPath; }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
        public int fullPathHash => m_FullPath;
        public int nameHash => m_FullPath;
        public int shortNameHash => m_Name;
        public int tagHash => m_Tag;
        public float normalizedTime => m_Time;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public bool loop => m_Loop;
    }
    public partial struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip; internal float m_Weight;
        public AnimationClip clip => m_Clip;
        public float weight => m_Weight;
    }
    public sealed partial class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>Parameters are kept; Play sets the current state, whose normalized time grows with the player loop's time
    /// (length: the controller's clip of that name, else 1 s) and fires its clip's events as it passes them. The controller's
    /// transitions (if any) change the state; a trigger no transition uses stays set until reset.</summary>
    public partial class Animator : Behaviour
    {
        static readonly List<Animator> s_All = new List<Animator>();
        static bool s_Hooked;
        readonly Dictionary<int, (string name, AnimatorControllerParameterType type, object value)> m_Params = new Dictionary<int, (string, AnimatorControllerParameterType, object)>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        string m_State = ""; int m_StateHash; float m_StateTime; // seconds in state
        bool m_Entered; // the state was entered at its start: its events at time 0 are still to fire
        RuntimeAnimatorController m_Controller;

        public Animator() { if (!s_Hooked) { s_Hooked = true; EngineLoop.Updated += TickAll; EngineLoop.Resetting += () => s_All.Clear(); } s_All.Add(this); }
        static void TickAll() { s_All.RemoveAll(a => !a); foreach (var a in s_All.ToArray()) if (a.isActiveAndEnabled && a.updateMode != AnimatorUpdateMode.UnscaledTime) a.Update(Time.deltaTime); else if (a.isActiveAndEnabled) a.Update(Time.unscaledDeltaTime); }

        static readonly uint[] s_Crc = Enumerable.Range(0, 256).Select(n => { uint c = (uint)n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; return c; }).ToArray();
        /// <summary>CRC-32 of the name, as Unity's hashes are.</summary>
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? "")) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
            return (int)(c ^ 0xFFFFFFFFu);
        }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set { m_Controller = value; } }
        public float speed { get; set; } = 1f;
        public float playbackTime { get; set; }
        public bool applyRootMotion { get; set; }
        public bool fireEvents { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool logWarnings { get; set; } = true;
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized => m_Controller != null && isActiveAndEnabled;
        public bool hasBoundPlayables => false;
        public bool isHuman => false;
        public int layerCount => 1;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "";
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public float GetLayerWeight(int layerIndex) => m_LayerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;
        public AnimatorControllerParameter[] parameters => m_Params.Values.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();
        public int parameterCount => m_Params.Count;

        void Set(string name, int id, AnimatorControllerParameterType type, object value) => m_Params[id] = (name ?? (m_Params.TryGetValue(id, out var p) ? p.name : id.ToString()), type, value);
        T Get<T>(int id) => m_Params.TryGetValue(id, out var p) && p.value is T t ? t : default;
        public void SetTrigger(string name) => Set(name, StringToHash(name), AnimatorControllerParameterType.Trigger, true);
        public void SetTrigger(int id) => Set(null, id, AnimatorControllerParameterType.Trigger, true);
        public void ResetTrigger(string name) => Set(name, StringToHash(name), AnimatorControllerParameterType.Trigger, false);
        public void ResetTrigger(int id) => Set(null, id, AnimatorControllerParameterType.Trigger, false);
        public void SetBool(string name, bool value) => Set(name, StringToHash(name), AnimatorControllerParameterType.Bool, value);
        public void SetBool(int id, bool value) => Set(null, id, AnimatorControllerParameterType.Bool, value);
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(string name, int value) => Set(name, StringToHash(name), AnimatorControllerParameterType.Int, value);
        public void SetInteger(int id, int value) => Set(null, id, AnimatorControllerParameterType.Int, value);
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetFloat(string name, float value) => Set(name, StringToHash(name), AnimatorControllerParameterType.Float, value);
        public void SetFloat(int id, float value) => Set(null, id, AnimatorControllerParameterType.Float, value);
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public bool IsParameterControlledByCurve(string name) => false;

        AnimationClip StateClip => m_Controller?.animationClips.FirstOrDefault(c => c && StringToHash(c.name) == m_StateHash);
        float StateLength { get { var c = StateClip; return c != null && c.length > 0 ? c.length : 1f; } }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) { EnterState(stateName, StringToHash(LastPart(stateName)), normalizedTime); }
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime) => EnterState(null, stateNameHash, normalizedTime);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Play(stateName, layer); if (!float.IsNegativeInfinity(fixedTime)) m_StateTime = fixedTime; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => PlayInFixedTime(stateName, layer, fixedTimeOffset);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Play(stateHashName, layer); m_StateTime = fixedTimeOffset; }
        static string LastPart(string s) { int i = s.LastIndexOf('.'); return i >= 0 ? s.Substring(i + 1) : s; }
        void EnterState(string name, int hash, float normalizedTime)
        {
            bool same = hash == m_StateHash;
            m_StateHash = hash; m_State = name != null ? LastPart(name) : m_Controller?.animationClips.FirstOrDefault(c => c && StringToHash(c.name) == hash)?.name ?? "";
            if (!float.IsNegativeInfinity(normalizedTime)) m_StateTime = normalizedTime * StateLength;
            else if (!same) m_StateTime = 0f;
            m_Entered = m_StateTime == 0f;
        }
        public bool HasState(int layerIndex, int stateID) => stateID == m_StateHash || (m_Controller != null && m_Controller.animationClips.Any(c => c && StringToHash(c.name) == stateID));

        AnimatorStateInfo StateInfo()
        {
            var c = StateClip; float len = StateLength;
            return new AnimatorStateInfo { m_Name = m_StateHash, m_FullPath = StringToHash("Base Layer." + m_State), m_Time = m_StateTime / len, m_Length = len, m_Speed = speed, m_Loop = c != null && (c.isLooping || c.wrapMode == WrapMode.Loop) };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => StateInfo();
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { var c = StateClip; return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = c, m_Weight = 1f } }; }
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); clips.AddRange(GetCurrentAnimatorClipInfo(layerIndex)); }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => GetCurrentAnimatorClipInfo(layerIndex).Length;
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public T GetBehaviour<T>() where T : StateMachineBehaviour => null;
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
        public void Rebind() { m_StateTime = 0f; m_Entered = true; }
        public void WriteDefaultValues() { }
        public void StopPlayback() { }
        public void StartPlayback() { }
        /// <summary>Advances the current state by deltaTime (scaled by speed), firing its clip's events on the way (a looping
        /// clip's again each round), then takes the first transition whose condition holds.</summary>
        public void Update(float deltaTime)
        {
            AnimationClip clip = StateClip;
            float len = StateLength, from = m_StateTime, to = from + deltaTime * speed;
            bool loop = clip != null && (clip.isLooping || clip.wrapMode == WrapMode.Loop);
            m_StateTime = loop && to >= len ? to % len : to;
            if (clip != null && fireEvents)
                foreach (AnimationEvent e in clip.events)
                    if ((e.time > from || (m_Entered && e.time == from)) && e.time <= to || loop && to >= len && e.time <= m_StateTime)
                    {
                        e.animatorClipInfo = new AnimatorClipInfo { m_Clip = clip, m_Weight = 1f };
                        e.Fire(gameObject);
                    }
            m_Entered = false;
            if (m_Controller == null) return;
            foreach (string t in m_Controller.m_Transitions)
            {
                string[] parts = t.Split('>', '?');
                if (parts[0] != "Any" && StringToHash(parts[0]) != m_StateHash) continue;
                if (parts.Length > 2)
                {
                    if (!m_Params.TryGetValue(StringToHash(parts[2]), out var p) || !(p.value is bool on) || !on) continue;
                    if (p.type == AnimatorControllerParameterType.Trigger) ResetTrigger(parts[2]);
                }
                else if (loop || to < len) continue;
                EnterState(parts[1], StringToHash(parts[1]), 0f);
                return;
            }
        }
    }

    public sealed partial class AnimationState : TrackedReference
    {
        internal Animation m_Owner; internal bool m_Enabled; internal float m_Time; internal float m_LastTime;
        public string name { get; set; } = "";
        public AnimationClip clip { get; internal set; }
        public float time { get => m_Time; set { m_Time = value; m_LastTime = value; } }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get => length > 0 ? speed / length : 0f; set => speed = value * length; }
        public float length => clip != null ? clip.length : 0f;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
    }
    public partial class TrackedReference { }

    /// <summary>The legacy Animation component: a played state runs for its clip's length on the player loop (looping by wrap mode)
    /// and fires the clip's events on this GameObject.</summary>
    public sealed partial class Animation : Behaviour, IEnumerable
    {
        static readonly List<Animation> s_All = new List<Animation>();
        static bool s_Hooked;
        readonly List<AnimationState> m_States = new List<AnimationState>();
        public Animation() { if (!s_Hooked) { s_Hooked = true; EngineLoop.Updated += TickAll; EngineLoop.Resetting += () => s_All.Clear(); } s_All.Add(this); }
        static void TickAll() { s_All.RemoveAll(a => !a); foreach (var a in s_All.ToArray()) if (a.isActiveAndEnabled) a.Tick(Time.deltaTime); }

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }
        public bool isPlaying => m_States.Any(s => s.m_Enabled);
        public bool IsPlaying(string name) => m_States.Any(s => s.m_Enabled && s.name == name);
        public AnimationState this[string name] => State(name);
        AnimationState State(string name) { EnsureDefault(); return m_States.FirstOrDefault(s => s.name == name); }
        void EnsureDefault() { if (clip != null && !m_States.Any(s => s.clip == clip)) AddClip(clip, clip.name); }
        public void AddClip(AnimationClip clip, string newName) => AddClip(clip, newName, 0, int.MaxValue, false);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName, firstFrame, lastFrame, false);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
        {
            if (clip == null) return;
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState { m_Owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });
        }
        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);
        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);
        public AnimationClip GetClip(string name) => State(name)?.clip;
        public int GetClipCount() { EnsureDefault(); return m_States.Count; }

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) { EnsureDefault(); return clip != null && Play(clip.name, mode); }
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var st = State(animation);
            if (st == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.m_Enabled = false;
            if (!st.m_Enabled || st.time >= st.length) st.time = st.speed < 0 ? st.length : 0f;
            st.m_Enabled = true;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation, mode); return State(animation); }
            m_Queue.Add((animation, mode)); return State(animation);
        }
        public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) => PlayQueued(animation, queue, mode);
        readonly List<(string name, PlayMode mode)> m_Queue = new List<(string, PlayMode)>();
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { var s = State(animation); if (s != null) { s.weight = targetWeight; s.m_Enabled = true; } }
        public void Stop() { foreach (var s in m_States) { s.m_Enabled = false; s.time = 0f; } m_Queue.Clear(); }
        public void Stop(string name) { var s = State(name); if (s != null) { s.m_Enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in m_States) s.time = 0f; }
        public void Rewind(string name) { var s = State(name); if (s != null) s.time = 0f; }
        public void Sample() { }
        public void SyncLayer(int layer) { }
        public IEnumerator GetEnumerator() { EnsureDefault(); return m_States.ToList().GetEnumerator(); }

        void Tick(float dt)
        {
            foreach (var s in m_States.ToArray())
            {
                if (!s.m_Enabled) continue;
                float from = s.m_Time, len = s.length;
                float to = from + dt * s.speed;
                WrapMode wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                FireEvents(s, from, Math.Min(to, len <= 0 ? to : Math.Max(len, from)));
                if (len <= 0f || to < len) { s.m_Time = Math.Max(0f, to); continue; }
                if (wm == WrapMode.Loop || wm == WrapMode.PingPong) { s.m_Time = to % len; FireEvents(s, -1e-6f, s.m_Time); }
                else if (wm == WrapMode.ClampForever) s.m_Time = len;
                else { s.m_Enabled = false; s.m_Time = 0f; }
            }
            if (!isPlaying && m_Queue.Count > 0) { var q = m_Queue[0]; m_Queue.RemoveAt(0); Play(q.name, q.mode); }
        }
        void FireEvents(AnimationState s, float from, float to)
        {
            if (s.clip == null) return;
            foreach (var e in s.clip.events)
                if (e.time > from && e.time <= to || (from == 0f && e.time == 0f)) { e.animationState = s; e.Fire(gameObject); }
        }
    }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
}
