// Stand-in for Unity's input, screen, time, logging, files and prefs (not the real engine): the
// members the game's scripts call, and the input setters the host uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        T
    }

    /// <summary>
    /// Mouse and keys as the host sets them; Down and Up are true only in the frame of the change.
    /// </summary>
    public static class Input
    {
        // Set by the host: where the pointer is and whether button 0 is held.
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        static bool wasHeld;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// Set by the host: the key reads as pressed for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && wasHeld;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void EndFrame()
        {
            wasHeld = mouseHeld;
            keys.Clear();
        }
    }

    /// <summary>
    /// A phone's portrait screen in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>
    /// Game time: each frame is a fixed 1/32 second.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 1f / 32;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // The folder "save" under the working directory holds prefs and screenshots.
        public static string persistentDataPath => Path.GetFullPath("save");
    }

    /// <summary>
    /// No renderer is rebuilt: a capture writes an empty placeholder file of that name.
    /// </summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), new byte[0]);
        }
    }

    /// <summary>
    /// Saved values, written through to the text file prefs.txt (one key=value a line) in
    /// persistentDataPath. Missing keys read 0, 0 and "".
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0) values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                return values;
            }
        }

        public static int GetInt(string key) => int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        public static float GetFloat(string key) => float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }
}
