// Stand-in for the Unity engine: the device — Screen (1024x768 landscape), Input (with stand-in-only setters for tests),
// Touch, SystemInfo, TouchScreenKeyboard, and their enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }
    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11, OneTimeCode = 12 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    /// <summary>A 1024x768 landscape screen; SetResolution changes its size (the stand-in's way to try other screens).</summary>
    public static partial class Screen
    {
        static int s_Width = 1024, s_Height = 768;
        static Texture s_Buffer;
        static Screen() { EngineLoop.Resetting += Reset; }
        static void Reset()
        {
            s_Width = 1024; s_Height = 768; s_Buffer = null; orientation = ScreenOrientation.LandscapeLeft; sleepTimeout = SleepTimeout.SystemSetting;
            autorotateToPortrait = autorotateToPortraitUpsideDown = true; autorotateToLandscapeLeft = autorotateToLandscapeRight = true; fullScreen = true;
        }
        /// <summary>The screen's pixels (what Blit to null and ReadPixels with no active RenderTexture use).</summary>
        internal static Texture Buffer
        {
            get
            {
                if (s_Buffer == null || s_Buffer.m_Width != s_Width || s_Buffer.m_Height != s_Height) s_Buffer = new RenderTexture(s_Width, s_Height, 24) { name = "Screen" };
                return s_Buffer;
            }
        }
        public static int width => s_Width;
        public static int height => s_Height;
        /// <summary>
        /// dpi is fixed at 160 whatever the size set through SetResolution.
        /// </summary>
        public static float dpi => 160f;
        static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;
        /// <summary>The screen's current side; AutoRotation lets the device turn within the autorotate flags (it keeps its side here).</summary>
        public static ScreenOrientation orientation { get => s_Orientation; set { if (value != ScreenOrientation.AutoRotation) s_Orientation = value; } }
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static float brightness { get; set; } = 1f;
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static Rect safeArea => new Rect(0, 0, s_Width, s_Height);
        public static Rect[] cutouts => new Rect[0];
        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);
        /// <summary>
        /// The preferred refresh rate is ignored, and the size applies at once. Unity applies a
        /// resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, FullScreenMode mode, int preferredRefreshRate = 0) { s_Width = width; s_Height = height; fullScreenMode = mode; }
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
    }

    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    /// <summary>Input as the device gives it. Tests set it through the stand-in-only members (the setters, SetMouseButton, SetKey,
    /// SetTouches, SetAxis). A press or release counts as "Down"/"Up" until the end of the frame that follows it.</summary>
    public static partial class Input
    {
        static readonly HashSet<int> s_Mouse = new HashSet<int>(), s_MouseDown = new HashSet<int>(), s_MouseUp = new HashSet<int>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];
        static int s_PressFrame = -1;
        static Input()
        {
            EngineLoop.EndOfFrame += () =>
            {
                if (Time.frameCount <= s_PressFrame) return;
                s_MouseDown.Clear(); s_MouseUp.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear();
            };
            EngineLoop.Resetting += () =>
            {
                s_Mouse.Clear(); s_MouseDown.Clear(); s_MouseUp.Clear(); s_Keys.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); s_Axes.Clear();
                s_Touches = new Touch[0]; mousePosition = Vector3.zero; deviceOrientation = DeviceOrientation.LandscapeLeft; acceleration = Vector3.zero;
                mouseScrollDelta = Vector2.zero; inputString = ""; multiTouchEnabled = true;
            };
        }
        static void Pressed() { s_PressFrame = Time.frameCount; }

        // ---- stand-in only ----
        public static void SetMouseButton(int button, bool down)
        {
            Pressed();
            if (down && s_Mouse.Add(button)) s_MouseDown.Add(button);
            if (!down && s_Mouse.Remove(button)) s_MouseUp.Add(button);
        }
        public static void SetKey(KeyCode key, bool down)
        {
            Pressed();
            if (down && s_Keys.Add(key)) s_KeysDown.Add(key);
            if (!down && s_Keys.Remove(key)) s_KeysUp.Add(key);
        }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        // ---- Unity's API ----
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mousePresent => true;
        public static bool GetMouseButton(int button) => s_Mouse.Contains(button);
        public static bool GetMouseButtonDown(int button) => s_MouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => s_MouseUp.Contains(button);
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool stylusTouchSupported => false;
        public static bool touchPressureSupported => false;
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        static KeyCode KeyFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            switch (name.ToLowerInvariant())
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (Enum.TryParse(name, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        public static bool anyKey => s_Keys.Count > 0 || s_Mouse.Count > 0;
        public static bool anyKeyDown => s_KeysDown.Count > 0 || s_MouseDown.Count > 0;
        public static string inputString { get; set; } = "";
        /// <summary>
        /// An axis never set reads as 0. Unity throws an ArgumentException for an axis name that is
        /// not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// Only the sign of the set value is kept, so 0.3 reads as 1. Unity's raw value for an
        /// analog axis is its unsmoothed value, not just its sign.
        /// </summary>
        public static float GetAxisRaw(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? Math.Sign(v) : 0f;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;
        /// <summary>
        /// These always return false, even while GetButton is true. Unity reports the frame in
        /// which a button went down or up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static void ResetInputAxes() { s_Axes.Clear(); s_Keys.Clear(); s_Mouse.Clear(); }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
        public static Vector3 acceleration { get; set; }
        public static int accelerationEventCount => 0;
        public static bool backButtonLeavesApp { get; set; }
        public static bool compensateSensors { get; set; } = true;
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static string compositionString => "";
        public static Vector2 compositionCursorPos { get; set; }
    }

    public static partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        static string s_Id;
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "Stand-in Device";
        /// <summary>Stable for the machine (a SHA-1 of its name, as hex).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                using (var sha = SHA1.Create())
                    return s_Id = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes("stand-in:" + Environment.MachineName)).Select(b => b.ToString("x2")));
            }
        }
        /// <summary>
        /// The device is always reported as handheld, and operatingSystem is a fixed string rather
        /// than the host's. operatingSystemFamily, by contrast, follows the host.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS 8.1.0 / API-27 (OPM1.171019.011/4448085)";
        public static OperatingSystemFamily operatingSystemFamily =>
            OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
        /// <summary>
        /// This is the memory available to the .NET garbage collector, in MB, rather than the
        /// device's installed RAM.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "Stand-in Graphics";
        public static string graphicsDeviceVendor => "Stand-in";
        public static string graphicsDeviceVersion => "Stand-in 1.0";
        public static int graphicsDeviceID => 0;
        public static int graphicsShaderLevel => 50;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorFrequency => 2000;
        public static int maxTextureSize => 8192;
        public static bool supportsVibration => true;
        public static bool supportsAccelerometer => true;
        public static bool supportsGyroscope => false;
        public static bool supportsLocationService => false;
        public static bool supportsAudio => true;
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;
        public static bool supportsInstancing => true;
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        /// <summary>
        /// Every format is reported as supported. Unity answers according to the graphics device.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) => true;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    /// <summary>The on-screen keyboard: Open shows it with its text; a test types into text and ends it by setting status (or active = false).</summary>
    public partial class TouchScreenKeyboard
    {
        public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }
        Status m_Status = Status.Visible;
        public static bool isSupported => true;
        public static bool hideInput { get; set; }
        public static bool visible { get; private set; }
        public static Rect area => visible ? new Rect(0, 0, Screen.width, Screen.height * 0.4f) : new Rect(0, 0, 0, 0);
        /// <summary>
        /// autocorrection, multiline, secure and alert are accepted but not kept.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0)
        {
            visible = true;
            return new TouchScreenKeyboard { text = text ?? "", type = keyboardType, characterLimit = characterLimit, placeholder = textPlaceholder };
        }
        public string text { get; set; } = "";
        public TouchScreenKeyboardType type { get; private set; }
        public string placeholder { get; private set; } = "";
        public int characterLimit { get; set; }
        public Status status { get => m_Status; set { m_Status = value; if (value != Status.Visible) visible = false; } }
        public bool active { get => m_Status == Status.Visible; set { if (value) { m_Status = Status.Visible; visible = true; } else if (m_Status == Status.Visible) status = Status.LostFocus; } }
        public bool done => m_Status != Status.Visible;
        public bool wasCanceled => m_Status == Status.Canceled;
    }
}
