// Stand-in for the Unity engine: the Java bridge (AndroidJavaObject, AndroidJavaClass) — plain: there is no Java VM, so calls do
// nothing and return default values, except what the device answers (online, permissions granted, UnityPlayer.currentActivity).
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        protected AndroidJavaObject() { }
        internal string className;
        public void Call(string methodName, params object[] args) { }
        /// <summary>Stand-in only: whether the device has a network connection (the app's plug-in answers isNetworkConnected with it).</summary>
        public static bool NetworkConnected = true;
        static AndroidJavaObject() { EngineLoop.Resetting += () => NetworkConnected = true; }
        // The device is online unless a test says otherwise, and has granted the app's permissions (as Application.HasUserAuthorization answers).
        public ReturnType Call<ReturnType>(string methodName, params object[] args) =>
            typeof(ReturnType) != typeof(bool) ? default
            : (ReturnType)(object)(methodName == "isNetworkConnected" ? NetworkConnected : methodName.StartsWith("has") && methodName.EndsWith("Permission"));
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
        public FieldType Get<FieldType>(string fieldName) => default;
        public void Set<FieldType>(string fieldName, FieldType val) { }
        // A static Java object (UnityPlayer.currentActivity) is there, as on the device; its calls do nothing.
        public FieldType GetStatic<FieldType>(string fieldName) => typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(fieldName) : default;
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        public void Dispose() { }
    }
    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }
}
