// Stand-in for the Unity engine (not Unity's code): time, input, screen, the outside world (PlayerPrefs
// in a file, the browser, the player log, screenshots of the text screen) and the canvas and camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.Step * Engine.timeScale;
        public static float unscaledDeltaTime => Engine.Step;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
    }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Period }

    public static class Input
    {
        /// <summary>True during the one frame the host presses the key in.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
        /// <summary>The value the host holds on the axis until it changes it.</summary>
        public static float GetAxis(string axisName) => Engine.Axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static Vector3 mousePosition => Engine.MousePosition;
        public static Vector2 mouseScrollDelta => Engine.ScrollDelta;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(Engine.DataPath).FullName;
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>The browser's stand-in: the address is printed and nothing is fetched.</summary>
        public static void OpenURL(string url) => Console.WriteLine("[browser] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Kept in the file PlayerPrefs.txt in the persistent data folder, a key=value a line.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('=');
                if (parts.Length == 2 && int.TryParse(parts[1], out var v)) values[parts[0]] = v;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
    }

    public static class ScreenCapture
    {
        /// <summary>Writes the current text screen to the file.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1) => File.WriteAllText(filename, Engine.Screen?.Invoke() ?? "");
    }

    public static class Resources
    {
        /// <summary>The stand-in ships no resources folder.</summary>
        public static Object Load(string path) => null;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Roots.Select(Find).FirstOrDefault(c => c != null);

        static Camera Find(GameObject go)
        {
            var c = go.GetComponent<Camera>();
            if (c != null && c.isActiveAndEnabled) return c;
            return go.transform.children.Select(t => Find(t.gameObject)).FirstOrDefault(f => f != null);
        }
    }
}
