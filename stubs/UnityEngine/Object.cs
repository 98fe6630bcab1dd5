// Stand-in for the Unity engine (UnityEngine): objects, components and their life cycle, run by
// a small in-process host. Not a rebuild of Unity; only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object life cycle in process: GameObjects register with Engine,
    /// MonoBehaviours get Awake, OnEnable, OnDisable and OnDestroy called by reflection as activity
    /// changes, and Engine.Frame runs Start, Update and coroutine steps. Unlike in Unity,
    /// destruction happens at once, and there is no LateUpdate or FixedUpdate.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Destroy acts at once here, so the object compares equal to null right after the call;
        /// Unity defers it until after the current Update loop. Destroying a Transform is silently
        /// ignored here, where Unity logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyNow();
                return;
            }
            Component c = obj as Component;
            if (c != null && !(c is Transform)) c.gameObject.RemoveComponent(c);
        }

        /// <summary>
        /// Any object in a hierarchy marks its root as kept here; Unity applies DontDestroyOnLoad
        /// only to root objects and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) return go as T;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// Clones the whole object the original belongs to, with its components and children.
        /// References into the cloned hierarchy are pointed at the clones, as Unity does.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                // Only fields declared below MonoBehaviour are copied, so a disabled script comes
                // back enabled in the clone, unlike Unity. Every public or SerializeField field is
                // copied here, whatever its type, and lists and plain class objects are shared by
                // reference. Unity copies serializable lists and classes and leaves other types at
                // their initial values.
                if (pair.Key is Component && !(pair.Key is Transform)) Engine.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            if (clone.activeSelf) clone.Activate();
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool _active = true;
        Transform _transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            _transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            Engine.Register(this);
            foreach (Type t in types)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            // Only whole names match here; Unity also accepts a slash-separated path.
            return Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        internal void Activate()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || destroyed) continue;
                mb.Wake();
                if (mb.enabled && activeInHierarchy) mb.Call("OnEnable");
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && activeInHierarchy) child.gameObject.Activate();
            }
        }

        internal void Deactivate()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.Deactivate();
            }
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                mb.StopAllCoroutines();
                if (mb.enabled && mb.awake) mb.Call("OnDisable");
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(result, includeInactive);
            return result.ToArray();
        }

        void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (c is T t) result.Add(t);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(result, includeInactive);
            }
        }

        /// <summary>
        /// Inactive parents are searched here too; Unity's default returns only components on
        /// active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.Attach(this);
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                mb.Wake();
                if (mb.enabled && !mb.destroyed) mb.Call("OnEnable");
            }
            return c;
        }

        /// <summary>
        /// Calls the named method, public or not, on every script of this object; a method
        /// without parameters is called without the argument.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no script answers is ignored here; Unity's default
            // SendMessageOptions.RequireReceiver logs an error.
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) mb.Call(methodName, value);
            }
        }

        internal void RemoveComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (mb.awake && mb.enabled && activeInHierarchy) mb.Call("OnDisable");
                if (mb.awake) mb.Call("OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (activeInHierarchy) Deactivate();
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awake) mb.Call("OnDestroy");
                c.destroyed = true;
            }
            if (transform.parent != null) transform.parent.children.Remove(transform);
            destroyed = true;
            Engine.Unregister(this);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone._active = false;
            clone.layer = layer;
            clone.tag = tag;
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            if (parent != null) clone.transform.SetParent(parent, false);
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(clone.transform, map);
            }
            clone._active = _active;
            return clone;
        }
    }

    public class Component : Object
    {
        GameObject _gameObject;

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awake && gameObject.activeInHierarchy) mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string name;
        internal object waitingOn;
        internal double resumeAt;
        internal int startFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Wake()
        {
            if (awake) return;
            awake = true;
            Engine.Track(this);
            Call("Awake");
        }

        /// <summary>
        /// The return value is dropped, so a Start or other message written to return IEnumerator
        /// never runs its body here; Unity starts such a message as a coroutine.
        /// </summary>
        internal void Call(string method, object arg = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), method);
            if (m == null) return;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { routine = routine, name = methodName, startFrame = Time.frameCount };
            coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in coroutines.Where(c => c.name == methodName).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }

    /// <summary>
    /// The host side: the objects of the loaded scenes, the frame loop and coroutine stepping.
    /// </summary>
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }
        internal static IEnumerable<GameObject> Objects() { return objects.ToArray(); }
        internal static void Track(MonoBehaviour mb) { scripts.Add(mb); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>
        /// Unlike Unity's loop, this has no LateUpdate or FixedUpdate step.
        /// </summary>
        internal static void Frame()
        {
            scripts.RemoveAll(s => s.destroyed);
            MonoBehaviour[] live = scripts.ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                mb.Call("Start");
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) mb.Call("Update");
            }
            Resume(live, false);
            Resume(live, true);
        }

        static void Resume(MonoBehaviour[] live, bool endOfFrame)
        {
            foreach (MonoBehaviour mb in live)
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.done || co.startFrame == Time.frameCount) continue;
                    if ((co.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                    WaitForSeconds wait = co.waitingOn as WaitForSeconds;
                    if (wait != null && Time.total < co.resumeAt - 1e-5) continue;
                    Advance(co);
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        internal static void Advance(Coroutine co)
        {
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            // A yielded Coroutine, IEnumerator or custom yield instruction is not waited on: the
            // routine resumes on the next frame, where Unity waits for the nested routine or the
            // instruction to finish.
            co.waitingOn = co.routine.Current;
            WaitForSeconds wait = co.waitingOn as WaitForSeconds;
            if (wait != null) co.resumeAt = Time.total + wait.seconds;
        }

        /// <summary>
        /// Copies the serialized fields of the original into a clone, as Instantiate does.
        /// </summary>
        internal static void CopyFields(Component original, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = original.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly) continue;
                    f.SetValue(copy, Remap(f.GetValue(original), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null) && map.ContainsKey(o)) return map[o];
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void LoadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept && !go.destroyed) go.DestroyNow();
            }
        }
    }
}
