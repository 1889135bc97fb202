// Stand-in for the Unity engine: coroutines' yield instructions, Time, Random, Debug, Application, Input, and the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal bool _done;
        internal object _wait;
        internal int _frame;
        internal float _until;
        internal bool _yieldedAtEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        /// <summary>
        /// Reading seed here draws a new seed and restarts the generator from it, so each read
        /// changes the numbers that follow. In Unity, reading the seed leaves the sequence as it
        /// was.
        /// </summary>
        public static int seed
        {
            get
            {
                int s = _random.Next();
                _random = new System.Random(s);
                return s;
            }
            set { _random = new System.Random(value); }
        }

        /// <summary>
        /// NextDouble never returns 1, so value here always stays below 1.0. Unity's Random.value
        /// can return 1.0 itself.
        /// </summary>
        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return (int)(min + (long)(_random.NextDouble() * ((long)max - min)));
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.log("Log", message);
        }

        public static void LogWarning(object message)
        {
            EngineHost.log("Warning", message);
        }

        public static void LogError(object message)
        {
            EngineHost.log("Error", message);
        }
    }

    public enum RuntimePlatform { WindowsEditor, OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public enum SystemLanguage { English, French, Unknown }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int loadedLevel { get; internal set; } = -1;
        public static string persistentDataPath { get; internal set; } = System.IO.Path.GetTempPath();
        /// <summary>
        /// platform and systemLanguage are fixed here at LinuxPlayer and English, whatever machine
        /// runs the code. Unity reports the real ones.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(string name)
        {
            World.levelToLoad = name;
        }

        /// <summary>
        /// Nothing is opened here: the address is only added to EngineHost.openedURLs and printed.
        /// Unity hands it to the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.openedURLs.Add(url);
            EngineHost.output("[open URL] " + url);
        }

        /// <summary>
        /// Quit only sets EngineHost.quitRequested here, and the program keeps running. In a Unity
        /// player, Quit closes the application.
        /// </summary>
        public static void Quit()
        {
            EngineHost.quitRequested = true;
        }
    }

    public enum KeyCode { None, Escape, Return, Space, R, Mouse0 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static List<KeyCode> _keys = new List<KeyCode>();
        static List<Touch> _touches = new List<Touch>();
        static bool _mouseDown;

        internal static void feedKey(KeyCode key)
        {
            _keys.Add(key);
        }

        internal static void feedTouch(Touch touch)
        {
            _touches.Add(touch);
        }

        internal static void feedMouseDown()
        {
            _mouseDown = true;
        }

        internal static void endFrame()
        {
            _keys.Clear();
            _touches.Clear();
            _mouseDown = false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.Contains(key);
        }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here. Unity reports right
        /// and middle clicks.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _mouseDown;
        }

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }
    }

    /// <summary>
    /// The hooks for the host program and the tests only: run a frame, register scenes and prefabs,
    /// set the data folder, feed input, clear the world.
    /// </summary>
    public static class EngineHost
    {
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<string> sceneOrder = new List<string>();
        internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        public static bool quitRequested;
        public static List<string> openedURLs = new List<string>();
        public static List<string> playedClips = new List<string>();
        public static List<Exception> exceptions = new List<Exception>();
        public static Action<string> output = Console.WriteLine;
        public static bool printLogs = true;

        public static void step(float deltaTime)
        {
            World.step(deltaTime);
        }

        public static void registerScene(string name, Action builder)
        {
            scenes[name] = builder;
            if (!sceneOrder.Contains(name))
            {
                sceneOrder.Add(name);
            }
        }

        public static void loadScene(string name)
        {
            World.loadLevel(name);
        }

        /// <summary>Builds objects as a scene does: Awake runs once all of them exist.</summary>
        public static void build(Action builder)
        {
            World.build(builder);
        }

        /// <summary>Builds an asset (a prefab): its objects are not in the world and never wake up.</summary>
        public static GameObject prefab(Func<GameObject> builder)
        {
            World.buildingPrefab = true;
            try
            {
                return builder();
            }
            finally
            {
                World.buildingPrefab = false;
            }
        }

        public static void registerPrefab(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
        }

        public static void setDataPath(string path)
        {
            Application.persistentDataPath = path;
        }

        public static void pressKey(KeyCode key)
        {
            Input.feedKey(key);
        }

        public static void touch(Touch touch)
        {
            Input.feedTouch(touch);
        }

        public static void clickMouse()
        {
            Input.feedMouseDown();
        }

        public static void clear()
        {
            World.clear();
            Social.reset();
            exceptions.Clear();
            openedURLs.Clear();
            playedClips.Clear();
            quitRequested = false;
        }

        internal static void log(string level, object message)
        {
            if (printLogs)
            {
                Console.Error.WriteLine("[" + level + "] " + message);
            }
        }

        internal static void reportException(Exception e)
        {
            exceptions.Add(e);
            log("Exception", e);
        }
    }
}
