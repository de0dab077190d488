// Stand-in for Unity's runtime services (not the real library): time, input, scenes, player
// preferences, resources, the application, the camera and the IMGUI text field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float maximumDeltaTime { get { return 1f / 3f; } }

        internal static void Advance()
        {
            realtimeSinceStartup += Engine.FrameStep;
            // deltaTime here is always the fixed Engine.FrameStep times timeScale, unlike Unity,
            // where it follows the real length of each frame.
            deltaTime = Engine.FrameStep * scale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0; }
        internal static void Reset() { scale = 1f; deltaTime = 0; time = 0; realtimeSinceStartup = 0; timeSinceLevelLoad = 0; }
    }

    /// <summary>Input of the current frame, set by the host before the frame runs.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<int> mouseDown = new HashSet<int>();
        private static Touch[] current = new Touch[0];

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// GetKey reads the same set as GetKeyDown, so a key counts as held only in the frame it
        /// was set, unlike Unity, where GetKey stays true on every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }

        /// <summary>Keys that go down in the next frame (and are held during it).</summary>
        public static void SetKeys(params KeyCode[] keys) { foreach (KeyCode k in keys) down.Add(k); }
        public static void SetTouches(params Touch[] frameTouches) { current = frameTouches; }
        public static void SetMouseClick(Vector3 position, int button)
        {
            mousePosition = position;
            mouseDown.Add(button);
        }

        internal static void Clear()
        {
            down.Clear(); mouseDown.Clear();
            current = new Touch[0];
        }
    }

    public static class Application
    {
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>Preferences kept in a file across runs; the host picks the file.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string file = "PlayerPrefs.json";

        public static string FilePath
        {
            get { return file; }
            set { file = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every SetString rewrites the whole file at once, unlike Unity, which keeps changes
            // in memory until PlayerPrefs.Save or quitting.
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.txt beside the program; null when it is missing.</summary>
        public static Object Load(string path)
        {
            // Only a .txt file is found, and it always comes back as a TextAsset, unlike Unity,
            // which loads any asset type from a Resources folder.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    /// <summary>An orthographic camera: its transform is the middle of the screen.</summary>
    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1024, ScreenHeight = 768;
        /// <summary>Screen pixels per world unit at zoom 1.</summary>
        public float pixelsPerUnit = 32f;
        public float zoom = 1f;

        private float Scale { get { return pixelsPerUnit * zoom; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - ScreenWidth / 2) / Scale, c.y + (position.y - ScreenHeight / 2) / Scale, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * Scale + ScreenWidth / 2, (position.y - c.y) * Scale + ScreenHeight / 2, position.z - c.z);
        }

        /// <summary>The visible area in world units.</summary>
        public Rect WorldExtents
        {
            get { return new Rect(transform.position.x - ScreenWidth / 2 / Scale, transform.position.y - ScreenHeight / 2 / Scale, ScreenWidth / Scale, ScreenHeight / Scale); }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 768, unlike Unity, where it is the real height of the screen or window.
        /// </summary>
        public static int height { get { return (int)Camera.ScreenHeight; } }
    }

    public static class GUI
    {
        /// <summary>Text typed at the host into the focused field; taken by the next TextField.</summary>
        public static string TypedText;

        public static string TextField(Rect position, string text, int maxLength)
        {
            if (TypedText != null) { text = TypedText; TypedText = null; }
            text = text ?? "";
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; private set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single);
        }
    }
}
