// A stand-in for Unity's engine, not Unity itself: time, input, logging, saved settings, quitting and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Host.FrameTime;
        public static float time => (float)Host.time;
        public static float timeSinceLevelLoad => (float)(Host.time - Host.levelLoadTime);
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static string inputString { get; internal set; } = "";
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Unity reports buttons 0, 1 and 2, but this stub only ever reports button 0.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>
        /// Unity throws an ArgumentException for an axis that is not set up, but this stub returns
        /// 0 for any other name.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical") return Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
            return 0f;
        }

        static float Axis(KeyCode plus, KeyCode plusArrow, KeyCode minus, KeyCode minusArrow) =>
            (held.Contains(plus) || held.Contains(plusArrow) ? 1f : 0f) - (held.Contains(minus) || held.Contains(minusArrow) ? 1f : 0f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void Save() { }
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        public static void Quit()
        {
            Debug.Log("Application.Quit(): the game quits");
            Host.Quitting = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Host.activeScene);
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}
