// Stand-in for UnityEngine's Application, QualitySettings, Screen, Debug, Random, Resources, TextAsset and SceneManager: not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        public static int targetFrameRate { get; set; } = -1;

        // Stand-in only: set by Quit; the start reads it and stops.
        public static bool IsQuitRequested { get; private set; }

        public static void Quit()
        {
            IsQuitRequested = true;
        }

        // The start or a test chooses the folder; by default a folder under the user's application data.
        public static string persistentDataPath
        {
            get => dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
            set => dataPath = value;
        }

        internal static void Reset()
        {
            IsQuitRequested = false;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    // One random source for the whole game; InitState seeds it.
    public static class Random
    {
        static System.Random source = new System.Random();

        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        // min inclusive, max exclusive; min when max is not above it.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return source.Next(minInclusive, maxExclusive);
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // In [0, 1], both ends included.
        public static float value => (float)(source.Next(0, 0x1000001) / (double)0x1000000);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        // The folder the game's resources are copied to.
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

        // A TextAsset from root/path.* (the extension is left out, as in Unity); null when there is none.
        // The same asset is handed back until Engine.Reset forgets it.
        public static Object Load(string path)
        {
            string full = Path.Combine(root, path);
            if (loaded.TryGetValue(full, out TextAsset asset) && asset != null)
            {
                return asset;
            }
            string folder = Path.GetDirectoryName(full);
            string fileName = Path.GetFileName(path);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, fileName + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) == fileName)
                {
                    asset = new TextAsset(File.ReadAllText(file)) { name = fileName };
                    loaded[full] = asset;
                    return asset;
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        // Stand-in only: the code that builds a scene's objects.
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        // Replaces the scene at the end of the current frame (at once between frames).
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered.");
                return;
            }
            pending = sceneName;
            if (!Engine.InFrame)
            {
                LoadPending();
            }
        }

        // The scene's GameObjects (not those kept by DontDestroyOnLoad, nor assets) go; the builder makes the new ones.
        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            pending = null;
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.keepOnLoad)
                {
                    Engine.DestroyNow(root);
                }
            }
            builders[name]();
        }

        internal static void Reset()
        {
            builders.Clear();
            pending = null;
        }
    }
}
