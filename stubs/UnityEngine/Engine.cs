// Stand-in for Unity's engine services (time and the frame loop, input, device facts, saved
// preferences, physics, animation, rendering, achievements). No renderer, physics world or GPU
// exists here: these hold the state the scripts set and read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double total;

        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Host call: runs one frame that lasts the given real seconds (Start, Update, coroutines).
        /// </summary>
        public static void Step(float seconds)
        {
            frameCount++;
            deltaTime = seconds * timeScale;
            total += deltaTime;
            Engine.Frame();
        }
    }

    public enum KeyCode { None, Space }

    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Host call: holds or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down) buttons.Add(button); else buttons.Remove(button);
        }

        /// <summary>Host call: marks a key as pressed this frame, or not.</summary>
        public static void SetKeyDown(KeyCode key, bool down)
        {
            if (down) keysDown.Add(key); else keysDown.Remove(key);
        }
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>
    /// Facts of this machine; the host may set them to play another device.
    /// </summary>
    public static class SystemInfo
    {
        public static int systemMemorySize = ReadMemory();
        public static Rendering.GraphicsDeviceType graphicsDeviceType = Rendering.GraphicsDeviceType.Null;

        static int ReadMemory()
        {
            try
            {
                string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
                return (int)(long.Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
            }
            catch (Exception)
            {
                return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
            }
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory here and are gone when the process ends; Unity writes them to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Built-in layers keep Unity's numbers; the project's own get the next free ones.</summary>
        public static int NameToLayer(string layerName)
        {
            // An undefined name is added and given the next index here; Unity returns -1 for it.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// Does nothing in this stub; in Unity it stops collisions between the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }

        /// <summary>
        /// This stub never hits anything and always returns false; Unity casts the ray against
        /// scene colliders.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
    }

    /// <summary>
    /// Keeps what it was told to play and its parameters, so they can be read back.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public string currentState { get; private set; }

        public void Play(string stateName) { currentState = stateName; }
        /// <summary>
        /// The state changes at once and transitionDuration is ignored; Unity blends over that
        /// time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { currentState = stateName; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        /// <summary>
        /// Reports whether a trigger of that name is set; Unity reads a bool parameter instead.
        /// </summary>
        public bool GetBool(string name) { return triggers.Contains(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    public class Sprite : Object { }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame { }

    /// <summary>
    /// The platform's achievements service: keeps the reports it was given.
    /// </summary>
    public static class Social
    {
        public static readonly Dictionary<string, double> reported = new Dictionary<string, double>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported[achievementID] = progress;
            if (callback != null) callback(true);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null, Metal, Vulkan }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly List<string> scenes = new List<string>();
        static Scene active;

        public static Scene GetActiveScene() { return active; }

        /// <summary>
        /// Unloads every object not kept with DontDestroyOnLoad, then tells the kept ones.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // The index sent with OnLevelWasLoaded is the order of first load here, not the
            // build-settings index, and the load finishes within this call, while Unity completes
            // it in the next frame.
            if (!scenes.Contains(sceneName)) scenes.Add(sceneName);
            active = new Scene { name = sceneName };
            Engine.LoadScene();
            foreach (GameObject go in Engine.Objects())
            {
                go.SendMessage("OnLevelWasLoaded", scenes.IndexOf(sceneName));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
