// Stand-in for the Unity engine's parts (UnityEngine): time, input, physics settings, bodies,
// renderers, camera, audio, assets, logging, Resources and PlayerPrefs, written from the game's
// calls. Not Unity's code. Nothing is rendered or simulated: the start reports what physics would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Holds the engine's settings and services as plain static state. Engine.Frame advances Time,
    /// Input holds one frame's presses, and PlayerPrefs and Resources read files on disk.
    /// </summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        None,
        Space
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // The start sets the input for one frame.
    public static class Input
    {
        private static bool touched;
        private static KeyCode keyDown;

        public static int touchCount
        {
            get { return touched ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            // The index is ignored and the phase is always Began, unlike Unity, which throws for
            // an index past touchCount.
            return new Touch { phase = TouchPhase.Began };
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == keyDown;
        }

        public static void Press(bool touch, KeyCode key)
        {
            touched = touch;
            keyDown = key;
        }
    }

    public static class Physics
    {
        public static int defaultSolverIterations = 6;
        public static float sleepThreshold = 0.005f;
    }

    public class Collision
    {
        public readonly GameObject gameObject;

        public Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public float sleepThreshold = 0.005f;
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
    }

    // Each copy of a renderer gets its own material.
    public class Renderer : Behaviour
    {
        /// <summary>
        /// Reading material gives the shared instance, unlike Unity, which makes a per-renderer
        /// copy on first access.
        /// </summary>
        public Material material;

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            if (material != null)
            {
                copy.material = new Material { name = material.name, color = material.color };
            }
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        public void Play()
        {
            if (enabled && gameObject.activeInHierarchy && clip != null)
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("exception: " + exception.Message);
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        public static int targetFrameRate;

        // UNITY_PERSISTENT_DATA_PATH points it at another folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Balance")
                    : path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            // Every language but Russian reports English here, unlike Unity, which reports each
            // language.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }

    public static class Resources
    {
        // The text file Resources/<path>.<extension> beside the program, or null.
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            // Any asset comes back as a TextAsset of the file's text, unlike Unity, which loads
            // each asset as its own type.
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file));
        }
    }

    // Kept in prefs.json in Application.persistentDataPath, read again when that path changes and
    // written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
