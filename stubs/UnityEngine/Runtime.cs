// Stand-in for Unity's runtime services: Time (fixed 1/30 s frames of simulated time), Application,
// Screen, Input (keys the host holds for one frame), Debug (a log the host prints), PlayerPrefs
// (kept in a file in the data folder), Resources and the immediate-mode GUI.Button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float frame)
        {
            deltaTime = frame * scale;
            time += deltaTime;
            realtimeSinceStartup += frame;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsEditor, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English }

    public static class Application
    {
        /// <summary>
        /// Always Android here, whatever the host runs on; Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; internal set; } =
            System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
        public static string version { get { return "1.0"; } }
        public static string persistentDataPath { get { return Engine.dataPath; } }
        /// <summary>
        /// The same folder as persistentDataPath; in Unity they are separate folders.
        /// </summary>
        public static string temporaryCachePath { get { return Engine.dataPath; } }

        /// <summary>Asks the host for the scene; it is loaded at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }

        /// <summary>
        /// Only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>The player ends after the current frame.</summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen; Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host to print and for tests to read.</summary>
        internal static readonly List<string> lines = new List<string>();
        internal static Action<string> sink;

        static void Write(string line)
        {
            lines.Add(line);
            if (sink != null) sink(line);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        internal static void LogException(Exception e) { Write("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Engine.dataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                            values[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>Wipes every key, and the file.</summary>
        public static void DeleteAll()
        {
            Values.Clear();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.dataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        /// <summary>This build ships no resources: every load gives null.</summary>
        public static T Load<T>(string path) where T : Object { return null; }
    }

    public static class GUI
    {
        /// <summary>True in the frame that the host clicks this label.</summary>
        public static bool Button(Rect position, string text)
        {
            // The position is ignored: a click is matched by label text alone, so buttons sharing
            // a label all report it, where Unity tests the pointer against the rect.
            Engine.guiLabels.Add(text);
            return Engine.guiClick == text;
        }
    }
}
