// Stands in for Unity's Debug, Application, PlayerPrefs, Screen, SystemInfo and the inspector
// attributes. PlayerPrefs live in one file under Application.persistentDataPath, so what the app
// saves survives a restart as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        public static void LogException(Exception e)
        {
            EngineLoop.Errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        /// <summary>The project's Assets folder; the host sets it.</summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        private static string persistent;

        /// <summary>The app's own data folder: GAME_DATA_PATH, or a folder in the user's profile.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                {
                    persistent = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(persistent))
                        persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "acupoint-app");
                    Directory.CreateDirectory(persistent);
                }
                return persistent;
            }
            set { persistent = value; Directory.CreateDirectory(value); PlayerPrefs.Unload(); }
        }

        /// <summary>
        /// Always true in this stub; Unity reports whether the user has granted that permission.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }

        /// <summary>Set when the app asked to quit; the host ends on it.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Unload() { values = null; }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonMapper.ToJson(Values));
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) File.WriteAllText(FilePath, JsonMapper.ToJson(Values));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(FilePath, JsonMapper.ToJson(Values));
        }

        /// <summary>
        /// Does nothing, since each change already writes the file; in Unity, Save is what writes
        /// changed prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable with fixed defaults in this stub; Unity's Screen.width and Screen.height are
        /// read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string here; Unity reports the device's actual model.
        /// </summary>
        public static string deviceModel { get { return "Headless Player"; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }
}
