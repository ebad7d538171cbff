// Stand-in for the Unity engine: PlayerPrefs, JsonUtility, Application, WWW, Input, Screen and GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The one file that keeps the prefs across runs; tests point it elsewhere.</summary>
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, object> data;
        static string loadedFrom;

        static Dictionary<string, object> Data
        {
            get
            {
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    data = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                }
                return data;
            }
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            // Writes the whole file on every change, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            File.WriteAllText(path, JsonConvert.SerializeObject(data));
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key))
                File.WriteAllText(path, JsonConvert.SerializeObject(data));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string loadedLevelName = "";
        public static bool quitRequested;
        public static event Action<string> logMessageReceived;

        /// <summary>
        /// Only records and logs the name, so no scene is loaded and the current objects stay,
        /// unlike Unity.
        /// </summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Debug.Log("LoadLevel " + name);
        }

        /// <summary>
        /// Sets quitRequested and logs while the process keeps running, unlike Unity's Quit in a
        /// player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Quit");
        }

        internal static void Log(string message)
        {
            logMessageReceived?.Invoke(message);
        }
    }

    /// <summary>Reads file:// and jar:file://ZIP!/ENTRY at once.</summary>
    public class WWW
    {
        public bool isDone = true;
        public string text = "";
        public string error;

        /// <summary>
        /// Reads the file during construction, so isDone is already true and error holds any
        /// exception message, whereas Unity's WWW loads asynchronously.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    string[] parts = url.Substring("jar:file://".Length).Split('!');
                    using (ZipArchive zip = ZipFile.OpenRead(parts[0]))
                    using (StreamReader reader = new StreamReader(zip.GetEntry(parts[1].TrimStart('/')).Open()))
                        text = reader.ReadToEnd();
                }
                else
                    text = File.ReadAllText(url.StartsWith("file://") ? url.Substring("file://".Length) : url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>Mouse (origin bottom-left) and keys, fed by the host before each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool down, held, up;
        static KeyCode key;

        /// <summary>
        /// Only button 0 is tracked, so the other mouse buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode k) { return k != KeyCode.None && k == key; }

        public static void SetMouse(Vector3 position, bool pressed, bool holding, bool released)
        {
            mousePosition = position;
            down = pressed;
            held = holding;
            up = released;
        }

        public static void PressKey(KeyCode k)
        {
            key = k;
        }

        internal static void EndFrame()
        {
            down = up = false;
            key = KeyCode.None;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class GUI
    {
        /// <summary>The buttons drawn this frame, for the host to list.</summary>
        public static readonly List<string> buttons = new List<string>();

        /// <summary>True on a click released inside the rect (GUI y from the top).</summary>
        public static bool Button(Rect r, string text)
        {
            buttons.Add(text);
            float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
            return Input.GetMouseButtonUp(0) && x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
        }
    }
}
