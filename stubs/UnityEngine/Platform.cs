// Stand-in for the Unity engine's UnityEngine.RemoteSettings (values from an optional local settings file) and
// UnityEngine.AndroidJavaClass/AndroidJavaObject (no JVM here: every call is recorded and answers the default value).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // Values come from `remotesettings.json` (a JSON object of key: value) in Application.persistentDataPath, if there is one.
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        private static JObject values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "remotesettings.json");

        private static JObject Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }

        private static void Load()
        {
            loadedFrom = FilePath;
            values = new JObject();
            try { if (File.Exists(loadedFrom)) values = JObject.Parse(File.ReadAllText(loadedFrom)); }
            catch (Exception e) { Debug.LogWarning("RemoteSettings: could not read " + loadedFrom + ": " + e.Message); }
        }

        // Reads the settings again and tells the listeners.
        public static void ForceUpdate()
        {
            Load();
            Updated?.Invoke();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            if (!Values.TryGetValue(key, out var token)) return defaultValue;
            try { return token.ToObject<T>(); } catch (Exception) { return defaultValue; }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static bool GetBool(string key, bool defaultValue = false) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    }

    public sealed class AndroidJavaCall
    {
        public string ClassName, Member;
        public bool IsStatic;
        public object[] Args;
        public override string ToString() => ClassName + (IsStatic ? "::" : ".") + Member + "(" + string.Join(", ", Args) + ")";
    }

    public class AndroidJavaObject
    {
        // Every call made on any Java object or class, in order.
        public static readonly List<AndroidJavaCall> Calls = new List<AndroidJavaCall>();

        public string ClassName { get; }
        public AndroidJavaObject(string className, params object[] args) : this(className) { Record("<init>", false, args); }
        // A Java class, or an object that a Java call handed back.
        protected AndroidJavaObject(string className) { ClassName = className; }

        protected void Record(string member, bool isStatic, object[] args)
        {
            lock (Calls) Calls.Add(new AndroidJavaCall { ClassName = ClassName, Member = member, IsStatic = isStatic, Args = args ?? new object[0] });
        }

        public void Call(string methodName, params object[] args) => Record(methodName, false, args);
        public void CallStatic(string methodName, params object[] args) => Record(methodName, true, args);

        // A static field holding an object answers a new recording object named after the field.
        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, true, null);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(ClassName + "." + fieldName) : default;
        }

    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
