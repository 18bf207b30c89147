// Stand-in for the Unity engine's services and built-in components (UnityEngine): attributes,
// time, input, debug, assets, rendering and 2D/character physics without a simulation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None, Return, KeypadEnter, LeftControl, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static HashSet<string> buttons = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool[] mouse = new bool[3];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        /// <summary>
        /// An axis that is not set up gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        /// <summary>
        /// Returns exactly the GetAxis value here, while Unity's GetAxisRaw skips the smoothing
        /// that GetAxis applies.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButton(int button) => mouse[button];
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        public static void Quit() => UnityHost.quitRequested = true;
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Random
    {
        static readonly System.Random r = new System.Random();
        public static float value => (float)r.NextDouble();
        /// <summary>
        /// Never reaches max in this stub, because NextDouble stays below 1, while Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => r.Next(min, max);
    }

    public static class Resources
    {
        /// <summary>
        /// Ignores path and returns every registered resource of type T, unlike Unity, which loads
        /// only from that Resources folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => UnityHost.resources.OfType<T>().ToArray();
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    [Serializable] public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }
    [Serializable] public class AnimationCurve { public Keyframe[] keys; public AnimationCurve(params Keyframe[] keys) { this.keys = keys; } }

    public class Texture : Object { }
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }
    public class Sprite : Object { }
    public class Material : Object
    {
        internal Renderer owner;
        public Texture mainTexture;
        public Material(Material source) { name = source?.name; mainTexture = source?.mainTexture; }
    }
    public class Renderer : Component
    {
        [SerializeField] Material[] mats = new Material[0];
        // Per-renderer instances, made on first read, as the engine does.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++)
                    if (mats[i] != null && mats[i].owner != this) mats[i] = new Material(mats[i]) { owner = this };
                return (Material[])mats.Clone();
            }
            set => mats = (Material[])value.Clone();
        }
        public Material sharedMaterial { get => mats.FirstOrDefault(); set => mats = new[] { value }; }
    }
    public class MeshRenderer : Renderer { }
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }
    public class Canvas : Behaviour { public static void ForceUpdateCanvases() { } }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> p = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => p[name] = value;
        public bool GetBool(string name) => p.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => p[name] = value;
    }

    public class Collider : Component { public bool isTrigger; }
    public class BoxCollider : Collider { }
    public static class Physics { public static Vector3 gravity = new Vector3(0, -9.81f, 0); }
    /// <summary>
    /// Only shifts the transform by motion, with no collision handling and no CollisionFlags
    /// result, unlike Unity's Move.
    /// </summary>
    public class CharacterController : Collider { public void Move(Vector3 motion) => transform.position += motion; }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
        internal bool Overlaps(Vector2 c, float r)
        {
            Vector2 p = transform.position;
            float dx = Math.Max(Math.Abs(c.x - p.x) - size.x / 2, 0), dy = Math.Max(Math.Abs(c.y - p.y) - size.y / 2, 0);
            return dx * dx + dy * dy <= r * r;
        }
    }
    public class BoxCollider2D : Collider2D { }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Adds force times 0.02 straight to velocity, ignoring mass and acting at once instead of
        /// over Unity's next physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }
    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static IEnumerable<Collider2D> All => UnityHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Collider2D>().Where(c => c.enabled);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            All.Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, radius)).ToArray();
        // Boxes that begin to overlap a trigger send it OnTriggerEnter2D.
        internal static void Triggers()
        {
            var all = All.ToList();
            foreach (var t in all.Where(c => c.isTrigger))
                foreach (var o in all.Where(o => o && t && o.gameObject != t.gameObject))
                {
                    Vector2 d = t.transform.position - o.transform.position;
                    bool now = Math.Abs(d.x) <= (t.size.x + o.size.x) / 2 && Math.Abs(d.y) <= (t.size.y + o.size.y) / 2;
                    // Only OnTriggerEnter2D is ever sent here. Unity also sends OnTriggerStay2D
                    // and OnTriggerExit2D.
                    if (!now) touching.Remove((t, o));
                    else if (touching.Add((t, o))) t.SendMessage("OnTriggerEnter2D", o);
                }
        }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = UnityHost.activeScene };
        public static void LoadScene(string sceneName) => UnityHost.LoadScene(sceneName);
    }
}
