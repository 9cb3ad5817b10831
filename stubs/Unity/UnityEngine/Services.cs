// Stand-in of Unity's engine services (Input, Screen, Application, Time, PlayerPrefs, Resources,
// Debug) and of its assets and rendering types (Sprite, Texture, Animator, Canvas, ...), written
// from the app's calls. The device is a phone-sized screen; PlayerPrefs are kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static bool s_mouseDown;

        public static Vector3 mousePosition { get; set; } = new Vector3(540, 1170, 0);
        /// <summary>"Mouse ScrollWheel" for the current frame.</summary>
        public static float scrollWheel { get; set; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported here, where Unity reports each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        /// <summary>
        /// Any axis but the scroll wheel gives 0 in this stub, where Unity reads each axis set up
        /// in the Input Manager and throws for one that is not.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scrollWheel : 0; }

        /// <summary>Sets what is pressed during the next frame (the typed input's keys and taps).</summary>
        public static void PressForFrame(KeyCode key) { s_keysDown.Add(key); }
        public static void MouseDownForFrame() { s_mouseDown = true; }

        internal static void EndFrame()
        {
            s_keysDown.Clear();
            s_mouseDown = false;
            scrollWheel = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 2340;
        /// <summary>
        /// The safe area is the whole screen in this stub; Unity leaves out notches and other
        /// cut-outs of the device.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Application
    {
        static string s_dataPath;

        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>Folder of PlayerPrefs and the app's files; the start or a test may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                    persistentDataPath = Environment.GetEnvironmentVariable("APP_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BakeryOrderApp");
                return s_dataPath;
            }
            set
            {
                s_dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Load();
            }
        }

        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; set; }
        public static Action<string> Output = s => Console.WriteLine(s);

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Output("OpenURL: " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Output("Application.Quit");
        }
    }

    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float time { get; private set; }
        /// <summary>
        /// deltaTime is fixed at one sixtieth of a second here, where Unity measures each frame.
        /// </summary>
        public static float deltaTime { get { return FrameTime; } }

        internal static void Advance()
        {
            time += FrameTime;
            Input.EndFrame();
        }

        public static void Reset() { time = 0; }
    }

    /// <summary>Kept in a file "playerprefs.txt" under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

        static void Ensure() { _ = Application.persistentDataPath; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        internal static void Load()
        {
            s_values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string l_line in File.ReadAllLines(FilePath))
            {
                int i = l_line.IndexOf('\t');
                if (i > 0) s_values[Uri.UnescapeDataString(l_line.Substring(0, i))] = Uri.UnescapeDataString(l_line.Substring(i + 1));
            }
        }

        static void Save()
        {
            // Every SetString rewrites the file in this stub; Unity writes PlayerPrefs to disk on
            // Save or on quit.
            File.WriteAllLines(FilePath, s_values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            Ensure();
            return s_values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Ensure();
            s_values[key] = value ?? "";
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return int.TryParse(GetString(key, null), out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    }

    public static class Resources
    {
        /// <summary>Folder of the resources: "Resources" beside the app's assembly (src/Resources).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only sprites load here, found by file name at the top of Root; Unity loads any asset
            // type from Resources folders and their subfolders.
            if (systemTypeInstance != typeof(Sprite)) return null;
            string l_file = Directory.Exists(Root)
                ? Directory.GetFiles(Root).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path)
                : null;
            return l_file == null ? null : new Sprite { name = path };
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }

    public static class Debug
    {
        public static Action<string> Output = s => Console.Error.WriteLine("[log] " + s);

        public static void Log(object message) { Output(Convert.ToString(message)); }
        public static void LogError(object message) { Output("error: " + message); }
        public static void LogException(Exception exception) { Output("exception: " + exception); }
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
            format = textureFormat;
        }

        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            return true;
        }

        /// <summary>
        /// ReadPixels and Apply do nothing in this stub; Unity copies pixels from the active render
        /// target and uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
    }

    /// <summary>Records the state it was told to play; there are no animations to run.</summary>
    public class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        public void Play(string stateName) { CurrentState = stateName; }
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect { get { return Screen.safeArea; } }
    }

    public class Camera : Behaviour { }
}
