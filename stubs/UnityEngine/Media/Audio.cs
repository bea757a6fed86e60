// Stand-in for the Unity engine: audio — AudioClip (samples kept), AudioSource (plays for the clip's length on the player loop's time),
// AudioListener, Microphone (one stand-in device recording silence in real time), UnityEngine.Audio.AudioMixer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

    public sealed partial class AudioClip : Object
    {
        float[] m_Data = new float[0];
        int m_Samples, m_Channels = 1, m_Frequency = 44100;
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) => Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (channels <= 0) throw new ArgumentException("Number of channels passed to AudioClip.Create must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency passed to AudioClip.Create must be greater than 0");
            if (lengthSamples < 0) throw new ArgumentException("Length of created clip must be larger than 0");
            var c = new AudioClip { name = name ?? "", m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency, m_Data = new float[(long)lengthSamples * channels] };
            // The stream flag is ignored: the reader callback, when given, runs once at creation
            // over the whole buffer. Unity calls it repeatedly during playback for a streamed
            // clip.
            if (pcmreadercallback != null) { pcmsetpositioncallback?.Invoke(0); pcmreadercallback(c.m_Data); }
            return c;
        }
        /// <summary>A blank clip (a tenth of a second of silence) for missing sound resources.</summary>
        internal static AudioClip Blank() => Create("", 4410, 1, 44100, false);
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        /// <summary>
        /// Clip data is always resident in this stub, so loadState is fixed at Loaded and
        /// LoadAudioData and UnloadAudioData do nothing.
        /// </summary>
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        public bool ambisonic => false;
        public bool isReadyToPlay => true;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        /// <summary>Copies interleaved samples starting at the sample frame offsetSamples (wrapping round, as Unity does).</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            int start = (int)(((long)offsetSamples * m_Channels) % m_Data.Length);
            for (int i = 0; i < data.Length; i++) data[i] = m_Data[(start + i) % m_Data.Length];
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            if (offsetSamples < 0 || offsetSamples >= m_Samples) throw new ArgumentException("AudioClip.SetData failed; invalid offsetSamples");
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++) m_Data[(start + i) % m_Data.Length] = data[i];
            return true;
        }
    }

    public sealed partial class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_Playing = new List<AudioSource>();
        static bool s_Hooked;
        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.Updated += Tick;
            EngineLoop.Resetting += () => s_Playing.Clear();
        }

        AudioClip m_Clip;
        bool m_Playing, m_Paused;
        double m_Time;          // seconds into the clip
        double m_Delay;         // seconds before the clip starts
        readonly List<double> m_OneShots = new List<double>(); // seconds left of each one-shot

        public AudioClip clip { get => m_Clip; set { if (m_Clip != value) { m_Clip = value; m_Time = 0; } } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>True while the clip (or a one-shot) is playing on the player loop's time; false once it has run its length.</summary>
        public bool isPlaying => (m_Playing && !m_Paused) || m_OneShots.Count > 0;
        public bool isVirtual => false;
        public float time
        {
            get => (float)m_Time;
            set { if (m_Clip != null && (value < 0 || value > m_Clip.length)) { Debug.LogWarning("Attempting to set the time of an AudioSource outside the clip"); return; } m_Time = value; }
        }
        public int timeSamples
        {
            get => m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0;
            set { if (m_Clip != null && m_Clip.frequency > 0) time = (float)value / m_Clip.frequency; }
        }

        public void Play() { Play(0UL); }
        /// <summary>
        /// The delay is converted to seconds at the clip's own frequency. Unity's Play(ulong)
        /// counts the delay in samples at 44100 Hz whatever the clip's rate, so the two differ for
        /// clips at other rates.
        /// </summary>
        public void Play(ulong delay) { StartPlaying(m_Clip != null ? (double)delay / Math.Max(1, m_Clip.frequency) : 0); }
        public void PlayDelayed(float delay) => StartPlaying(Math.Max(0f, delay));
        void StartPlaying(double delay)
        {
            if (m_Clip == null) return;
            Hook();
            m_Playing = true; m_Paused = false; m_Delay = delay;
            if (m_Time >= m_Clip.length) m_Time = 0;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Hook();
            // volumeScale is ignored; only the clip's length is kept to time the one-shot.
            m_OneShots.Add(clip.length);
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var src = go.AddComponent<AudioSource>();
            src.clip = clip; src.volume = volume; src.Play();
            Destroy(go, clip.length * Math.Max(0.01f, Time.timeScale));
        }
        public void Stop() { m_Playing = false; m_Paused = false; m_Time = 0; m_OneShots.Clear(); }
        public void Stop(bool stopOneShots) { m_Playing = false; m_Paused = false; m_Time = 0; if (stopOneShots) m_OneShots.Clear(); }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { if (m_Playing) m_Paused = false; }
        /// <summary>
        /// Both scheduling methods are empty here. Unity starts or ends playback at the given DSP
        /// time.
        /// </summary>
        public void SetScheduledEndTime(double time) { }
        public void SetScheduledStartTime(double time) { }
        /// <summary>
        /// Output and spectrum buffers are always zeroed. Unity fills them with the samples
        /// actually being played.
        /// </summary>
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }

        static void Tick()
        {
            double dt = Time.deltaTime;
            foreach (var s in s_Playing.ToArray())
            {
                if (!s || !s.isActiveAndEnabled) { if (!s) s_Playing.Remove(s); continue; }
                if (AudioListener.pause && !s.ignoreListenerPause) continue;
                for (int i = s.m_OneShots.Count - 1; i >= 0; i--) if ((s.m_OneShots[i] -= dt * Math.Abs(s.pitch)) <= 0) s.m_OneShots.RemoveAt(i);
                if (s.m_Playing && !s.m_Paused)
                {
                    if (s.m_Delay > 0) s.m_Delay -= dt;
                    else
                    {
                        s.m_Time += dt * Math.Abs(s.pitch);
                        float len = s.m_Clip != null ? s.m_Clip.length : 0f;
                        if (s.m_Time >= len)
                        {
                            if (s.loop && len > 0) s.m_Time %= len;
                            else { s.m_Playing = false; s.m_Time = 0; }
                        }
                    }
                }
                if (!s.m_Playing && s.m_OneShots.Count == 0) s_Playing.Remove(s);
            }
        }
    }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    public sealed partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        /// <summary>
        /// As with AudioSource, these only clear the buffer. Unity fills it with the listener's
        /// mixed output.
        /// </summary>
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }

    /// <summary>One stand-in device; a recording is silence whose position advances in real time (as a real microphone's does).</summary>
    public static partial class Microphone
    {
        public const string DeviceName = "Stand-in Microphone";
        class Recording { public AudioClip clip; public bool loop; public Stopwatch clock; public bool ended; }
        static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();
        static Microphone() { EngineLoop.Resetting += () => s_Recordings.Clear(); }
        static string Key(string device) => string.IsNullOrEmpty(device) ? DeviceName : device;
        public static string[] devices => new[] { DeviceName };
        public static bool isRecording(string device) => IsRecording(device);
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (Key(deviceName) != DeviceName) { Debug.LogError("Couldn't acquire device ID for device name " + deviceName); return null; }
            if (lengthSec <= 0) { Debug.LogError("Length of recording must be greater than zero seconds"); return null; }
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            s_Recordings[DeviceName] = new Recording { clip = clip, loop = loop, clock = Stopwatch.StartNew() };
            return clip;
        }
        public static void End(string deviceName) { if (s_Recordings.TryGetValue(Key(deviceName), out var r)) { r.ended = true; s_Recordings.Remove(Key(deviceName)); } }
        public static bool IsRecording(string deviceName)
        {
            if (!s_Recordings.TryGetValue(Key(deviceName), out var r)) return false;
            return r.loop || r.clock.Elapsed.TotalSeconds < r.clip.length;
        }
        /// <summary>The sample the recording has reached (0 when not recording).</summary>
        public static int GetPosition(string deviceName)
        {
            if (!s_Recordings.TryGetValue(Key(deviceName), out var r)) return 0;
            long pos = (long)(r.clock.Elapsed.TotalSeconds * r.clip.frequency);
            return r.loop ? (int)(pos % Math.Max(1, r.clip.samples)) : (int)Math.Min(pos, r.clip.samples);
        }
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        /// <summary>Stand-in only: adds a group (a blank mixer has none).</summary>
        public AudioMixerGroup AddGroup(string name) { var g = new AudioMixerGroup(this) { name = name }; m_Groups.Add(g); return g; }
        /// <summary>Stand-in only: a mixer asset file (Resources/&lt;name&gt;.mixer) lists its groups' names, one a line.</summary>
        internal static AudioMixer FromText(string text)
        {
            var mixer = new AudioMixer();
            foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)) mixer.AddGroup(line);
            return mixer;
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => m_Groups.Where(g => string.IsNullOrEmpty(subPath) || g.name.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        /// <summary>
        /// Any name is stored and true is always returned. Unity returns false for a parameter that
        /// is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        /// <summary>
        /// This returns false for a parameter never set here. Unity returns true for any exposed
        /// parameter, giving its default value.
        /// </summary>
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        public bool ClearFloat(string name) => m_Params.Remove(name);
    }
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }
    public partial class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; }
    }
}
