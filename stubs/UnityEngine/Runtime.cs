// Stand-in of the Unity engine: virtual Time, PlayerPrefs, Debug (to stdout), Application, Input, Screen, SystemInfo,
// Camera, Resources, yield instructions, attributes and SceneManager (asking the host's scene table).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed virtual step of one frame, in seconds.</summary>
        public const float Step = 1f / 30f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, this step follows timeScale and ignores any value set to it, whereas Unity
        /// keeps the step the project sets whatever the time scale.
        /// </summary>
        public static float fixedDeltaTime { get { return Step * timeScale; } set { } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        internal static void Advance() { deltaTime = Step * timeScale; time += deltaTime; unscaledTime += Step; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and Save does nothing, so unlike Unity nothing is kept once
        /// the process ends.
        /// </summary>
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        public static void SetInt(string key, int value) { store[key] = value; }
        public static void SetFloat(string key, float value) { store[key] = value; }
        public static void SetString(string key, string value) { store[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return store.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return store.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return store.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteAll() { store.Clear(); }
        public static void Save() { }
    }

    public static class Debug
    {
        static void Write(string line) { Console.WriteLine(line); }
        public static void Log(object message) { Write(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>Every URL opened, in order: the stand-in has no browser or dialer.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// These are fixed values in this stub, where Unity reports the real device and the built
        /// version.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
    }

    public enum KeyCode { None, Escape, Space, Return, Mouse0 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int fingerId;
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
    }

    /// <summary>The device location: the host or a test sets where the device stands.</summary>
    public class LocationService
    {
        public LocationServiceStatus status = LocationServiceStatus.Stopped;
        public bool isEnabledByUser = true;
        public LocationInfo lastData = new LocationInfo { latitude = 1.3000f, longitude = 103.8500f };
        /// <summary>Stand-in only: the device gets no fix, so a started service ends Failed (tests set it).</summary>
        public bool noFix;
        /// <summary>
        /// The status changes at once, where Unity spends a while in Initializing, and
        /// isEnabledByUser is not consulted here.
        /// </summary>
        public void Start() { status = noFix ? LocationServiceStatus.Failed : LocationServiceStatus.Running; }
        public void Start(float accuracy, float distance) { Start(); }
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    /// <summary>Input as the host sets it between frames: keys released, touches, the mouse.</summary>
    public static class Input
    {
        public static readonly LocationService location = new LocationService();
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        public static readonly List<Touch> Touches = new List<Touch>();
        public static Vector3 mousePosition;
        /// <summary>The device tilt (x: -1 left to 1 right); the host and tests set it.</summary>
        public static Vector3 acceleration;
        public static readonly HashSet<int> MouseDown = new HashSet<int>(), MouseUp = new HashSet<int>();
        public static bool GetKeyUp(KeyCode key) { return KeysUp.Contains(key); }
        public static int touchCount { get { return Touches.Count; } }
        public static Touch GetTouch(int index) { return Touches[index]; }
        public static bool GetMouseButtonDown(int b) { return MouseDown.Contains(b); }
        public static bool GetMouseButtonUp(int b) { return MouseUp.Contains(b); }
        /// <summary>Called by the host after each frame: key and button edges last one frame.</summary>
        public static void EndFrame() { KeysUp.Clear(); MouseDown.Clear(); MouseUp.Clear(); }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "device-0001";
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded in this stub; the returned operation is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yieldable wait: the coroutine goes on when keepWaiting turns false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only 0 or 1 here, where Unity reports the steps in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } public AddComponentMenu(string m, int order) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Loads scenes from the table that the host registers (name → a method that builds the scene's objects).</summary>
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> SceneTable = new Dictionary<string, Action>();
        static string active = "";
        static string pending;
        static AsyncOperation pendingOp;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static void LoadScene(string name) { LoadSceneAsync(name); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!SceneTable.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table"); return null; }
            pending = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        /// <summary>Loads a scene at once: the last scene's objects go, except those kept by DontDestroyOnLoad.</summary>
        public static void LoadNow(string name)
        {
            Scenes.UnloadScene();
            active = name;
            Scenes.Build(SceneTable[name]);
            Debug.Log("Scene loaded: " + name);
        }

        internal static void RunPendingLoad()
        {
            if (pending == null) return;
            string name = pending; var op = pendingOp;
            pending = null; pendingOp = null;
            LoadNow(name);
            op.isDone = true;
        }
    }
}
