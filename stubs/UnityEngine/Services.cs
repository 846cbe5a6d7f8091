// Stand-in for the Unity engine: Time, Input, KeyCode, Debug, Application, PlayerPrefs and the
// serialization attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)EngineHost.s_time;
        public static float deltaTime => EngineHost.s_deltaTime;
        public static float unscaledTime => (float)EngineHost.s_unscaledTime;
        public static float unscaledDeltaTime => EngineHost.s_unscaledDeltaTime;
        /// <summary>
        /// Gives the same value as unscaledTime, which stays fixed for the frame. Unity's
        /// realtimeSinceStartup keeps advancing within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)EngineHost.s_unscaledTime;
        public static int frameCount => EngineHost.s_frame;
        public static float timeScale { get => EngineHost.s_timeScale; set => EngineHost.s_timeScale = Math.Max(0f, value); }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    // Keys come from EngineHost.PressKey: down, held and up in the same frame.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.s_keys.Contains(key);
        public static bool GetKey(KeyCode key) => EngineHost.s_keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => EngineHost.s_keys.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(EngineHost.KeyFromInputName(name));
        public static bool GetKey(string name) => GetKey(EngineHost.KeyFromInputName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(EngineHost.KeyFromInputName(name));
        public static bool anyKey => EngineHost.s_keys.Count > 0;
        public static bool anyKeyDown => EngineHost.s_keys.Count > 0;
        /// <summary>
        /// No mouse or typed text ever comes in: the position stays zero, no button is ever down
        /// and inputString is empty. Unity reports the real pointer, buttons and characters.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static string inputString => "";
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => EngineHost.Log?.Invoke(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => EngineHost.Log?.Invoke("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => EngineHost.Log?.Invoke("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => EngineHost.Log?.Invoke("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static bool isDebugBuild => true;
    }

    public static class Application
    {
        public static string version => EngineHost.ApplicationVersion;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Both paths are the current working directory. Unity gives a per-platform user data
        /// folder and the game's data folder.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        public static string dataPath => Directory.GetCurrentDirectory();
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void Quit() => EngineHost.Quit();
        /// <summary>
        /// Only writes the address to the log, where Unity opens it with the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    // Kept in the file EngineHost.PlayerPrefsPath (JSON: key -> [type, value]), written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> s_values;
        static string s_loadedFrom;

        internal static void Forget() { s_values = null; s_loadedFrom = null; }

        static Dictionary<string, string[]> Values
        {
            get
            {
                var path = EngineHost.PlayerPrefsPath;
                if (s_values != null && s_loadedFrom == path) return s_values;
                s_loadedFrom = path;
                s_values = new Dictionary<string, string[]>();
                try
                {
                    if (File.Exists(path))
                        s_values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) ?? s_values;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
                return s_values;
            }
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            Save();
        }

        static string Get(string key, string type) =>
            Values.TryGetValue(key, out var v) && v.Length == 2 && v[0] == type ? v[1] : null;

        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(Get(key, "int"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            float.TryParse(Get(key, "float"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            try
            {
                File.WriteAllText(EngineHost.PlayerPrefsPath,
                    JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + EngineHost.PlayerPrefsPath + ": " + e.Message); }
        }
    }

    // ---- attributes (markers only) ----

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute() { }
        /// <summary>
        /// The line counts are dropped. Unity's attribute keeps them in its minLines and maxLines
        /// fields.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
