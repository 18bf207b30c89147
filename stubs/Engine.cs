// Stand-in for the Unity engine core (UnityEngine): objects, components, the lifecycle, scene
// queries and Instantiate. UnityHost at the end is the host's side: what the editor, the scene
// loader and the player loop do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name;
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, t => { t.localPosition = position; t.localRotation = rotation; });
        // a GameObject, or a component of one, whose copy is then returned
        static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            var go = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = UnityHost.Clone(go, place);
            return original is Component c ? (T)(Object)clone.comps[go.comps.IndexOf(c)] : (T)(Object)clone;
        }
        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy run, and the object compares equal to null
        /// immediately. Unity instead defers destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o) return;
            if (o is GameObject g) UnityHost.Kill(g, true);
            else if (o is Component c) { UnityHost.Finish(c, true); c.gameObject.comps.Remove(c); }
            else o.destroyed = true;
        }
        public static T FindObjectOfType<T>() where T : Object =>
            UnityHost.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object, while Unity's CreateInstance also calls the new object's
        /// Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, prefab, sceneObject;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            UnityHost.objects.Add(this);
        }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (self == value) return; self = value; UnityHost.Propagate(this); }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform t) { t.gameObject = this; t.Take(transform); return comps[0] = transform = t; }
            Attach(c);
            if (c is MonoBehaviour b) UnityHost.Activate(b);
            return c;
        }
        internal void Attach(Component c) { c.gameObject = this; comps.Add(c); if (c is MonoBehaviour b) UnityHost.behaviours.Add(b); }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        /// <summary>
        /// Includes components on inactive children, while Unity's GetComponentInChildren skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public IEnumerable<T> GetComponentsInChildren<T>() => comps.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()));
        public void SendMessage(string methodName, object value = null)
        {
            // A method no component has is skipped silently, while Unity's default SendMessage
            // logs an error when there is no receiver.
            foreach (var b in comps.OfType<MonoBehaviour>().ToList()) UnityHost.Call(b, methodName, value);
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => UnityHost.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        /// <summary>
        /// Matches the exact name only, while Unity reads a name with slashes as a path.
        /// </summary>
        public static GameObject Find(string name) => UnityHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; if (this is MonoBehaviour b) { if (value) UnityHost.Activate(b); else UnityHost.Deactivate(b); } }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, on;
        public void Invoke(string methodName, float time) => UnityHost.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => UnityHost.invokes.RemoveAll(i => i.b == this && i.m == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        /// <summary>
        /// Direct children with the exact name only, while Unity follows a slash-separated path
        /// deeper.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        // A RectTransform takes the plain Transform's place, as in Unity.
        internal void Take(Transform old)
        {
            (localPosition, localRotation, localScale, _parent) = (old.localPosition, old.localRotation, old.localScale, old._parent);
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c._parent = this; children.Add(c); }
        }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            // Keeps world position and rotation only, while Unity also adjusts localScale to keep
            // the world scale.
            if (worldPositionStays) { position = pos; rotation = rot; }
            UnityHost.Propagate(gameObject);
        }
        Vector3 Lossy => _parent == null ? localScale : Vector3.Scale(_parent.Lossy, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(Lossy, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = Lossy;
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    // The host: scene loading, the player loop, assets and input feeding, and a full reset for tests.
    public static class UnityHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<(MonoBehaviour b, string m, float t)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Action> next = new List<Action>();
        internal static List<Object> resources = new List<Object>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "";
        static int suspend;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static bool quitRequested;

        // Builds a scene as the loader does: objects and fields first, then Awake/OnEnable. Objects
        // that carry a NetworkIdentity stay inactive until a server starts and spawns them.
        public static void Load(Action build)
        {
            suspend++;
            try { build(); } finally { suspend--; }
            foreach (var g in objects.ToList())
                if (g.transform.parent == null && g.GetComponent<Networking.NetworkIdentity>() != null && !g.prefab) { g.sceneObject = true; g.self = false; }
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Propagate(g);
        }
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        internal static void LoadScene(string name)
        {
            Clear();
            activeScene = name;
            Load(scenes[name]);
        }
        // Turns a built object into a prefab: outside the scene, no lifecycle, a source for Instantiate.
        public static T Prefab<T>(T o) where T : Object
        {
            var g = o as GameObject ?? (o as Component).gameObject;
            foreach (var t in g.GetComponentsInChildren<Transform>()) { t.gameObject.prefab = true; objects.Remove(t.gameObject); }
            return o;
        }
        public static void AddResource(Object asset) => resources.Add(asset);
        // What the inspector does: set a serialized field by name, then OnValidate.
        public static void SetField(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, All);
                if (f != null) { f.SetValue(target, value); Call(target, "OnValidate"); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
        public static void Press(KeyCode k) => Input.down.Add(k);
        public static void Release(KeyCode k) => Input.up.Add(k);
        public static void PressButton(string b) => Input.buttons.Add(b);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void SetMouseButton(int button, bool held) => Input.mouse[button] = held;

        public static void Frame(float deltaTime = 1 / 60f)
        {
            Time.deltaTime = deltaTime; Time.time += deltaTime;
            var pending = next.ToList(); next.Clear();
            foreach (var a in pending) a();
            // in creation order, each behaviour's Start right before its first FixedUpdate and Update
            foreach (var b in behaviours.ToList())
            {
                if (!b.on || !b.isActiveAndEnabled) continue;
                if (!b.started) { b.started = true; Call(b, "Start"); }
                // FixedUpdate runs exactly once per frame, right before each behaviour's Update.
                // Unity runs it on a fixed timestep, zero or more times per frame, for all
                // behaviours before any Update.
                if (b.on) Call(b, "FixedUpdate");
                if (b.on) Call(b, "Update");
            }
            foreach (var i in invokes.Where(i => i.t <= Time.time).ToList())
                if (invokes.Remove(i) && i.b) Call(i.b, i.m);
            Physics2D.Triggers();
            Input.down.Clear(); Input.up.Clear(); Input.buttons.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }
        public static void Frames(int count, float deltaTime = 1 / 60f) { for (int i = 0; i < count; i++) Frame(deltaTime); }

        // Every test starts afresh: the scene destroyed, the network stopped, time and input reset.
        public static void Reset()
        {
            Networking.NetworkServer.Reset();
            Clear();
            next.Clear(); resources.Clear(); scenes.Clear(); activeScene = "";
            Time.time = 0; quitRequested = false;
            Input.axes.Clear(); Array.Clear(Input.mouse);
            Screen.width = 1920; Screen.height = 1080;
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
        }
        static void Clear()
        {
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Kill(g, true);
            objects.Clear(); behaviours.Clear(); invokes.Clear();
            Physics2D.touching.Clear();
        }

        // What a client does with the server's destroy message: OnNetworkDestroy, then the object
        // goes without an OnDestroy message.
        public static void ClientDestroy(GameObject g)
        {
            foreach (var b in g.GetComponents<Networking.NetworkBehaviour>()) b.OnNetworkDestroy();
            Kill(g, false);
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (suspend > 0 || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.on && !b.destroyed) { b.on = true; Call(b, "OnEnable"); }
        }
        internal static void Deactivate(MonoBehaviour b) { if (b.on) { b.on = false; Call(b, "OnDisable"); } }
        internal static void Propagate(GameObject g)
        {
            foreach (var b in g.comps.OfType<MonoBehaviour>().ToList())
                if (g.activeInHierarchy) Activate(b); else Deactivate(b);
            foreach (var c in g.transform.children.ToList()) Propagate(c.gameObject);
        }
        internal static void Finish(Component c, bool message)
        {
            if (c is MonoBehaviour b) { Deactivate(b); if (b.awoken && message) Call(b, "OnDestroy"); }
            c.destroyed = true;
        }
        internal static void Kill(GameObject g, bool message)
        {
            if (g.destroyed) return;
            foreach (var c in g.transform.children.ToList()) Kill(c.gameObject, message);
            foreach (var c in g.comps.ToList()) Finish(c, message);
            g.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
        }

        internal static void Call(object target, string name, object arg = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        // Instantiate: a new hierarchy with fresh components, serialized fields copied and references
        // into the source hierarchy pointed at their copies; Awake/OnEnable once it is whole.
        internal static GameObject Clone(GameObject src, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            suspend++;
            GameObject root;
            try
            {
                root = Copy(src, map);
                foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields(from, to, map);
                root.name = src.name + "(Clone)";
                place?.Invoke(root.transform);
            }
            finally { suspend--; }
            Propagate(root);
            return root;
        }
        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, self = src.self };
            if (src.transform is RectTransform r) { var t = g.AddComponent<RectTransform>(); (t.sizeDelta, t.pivot) = (r.sizeDelta, r.pivot); }
            map[src] = g; map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                g.Attach(n); map[c] = n;
            }
            foreach (var child in src.transform.children)
                Copy(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }
        static FieldInfo[] Serialized(Type type)
        {
            if (fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(All).Where(f => !f.IsInitOnly && !f.IsNotSerialized
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copyable(f.FieldType)));
            return fields[type] = list.ToArray();
        }
        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
            || t.IsClass && t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when !(v is string):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
            }
            if (v.GetType().IsValueType || v is string) return v;
            var copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
