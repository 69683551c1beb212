// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, life cycle, coroutines and the frame loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        internal string _name;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is null ? destroyed : other is Object o && this == o;
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, default, default);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the target's root object from being
        /// destroyed when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            _name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)Engine.Attach(this, (Component)Activator.CreateInstance(typeof(T), true), true);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was == activeInHierarchy) return;
            if (value) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        // Calls methodName on every MonoBehaviour here that has it, whatever its access.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && Engine.Message(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        // An active object by name, or by a path "a/b".
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t is not null && t.go._name == parts[i]; i--) t = t.parentT;
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool awoken, live, started, startQueued;
        [NonSerialized] internal List<Coroutine> routines;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && awoken && !destroyed && go.activeInHierarchy)
                {
                    if (value) Engine.Enable(mb);
                    else Engine.Disable(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    // World position = parent's world position + parent's lossy scale x local position (children are not rotated).
    public sealed class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 position
        {
            get => parentT is null ? lp : parentT.position + Vector3.Scale(parentT.lossyScale, lp);
            set => lp = parentT is null ? value : Vector3.Unscale(value - parentT.position, parentT.lossyScale);
        }

        public Quaternion rotation
        {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : parentT.rotation.Inverse() * value;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void SetParent(Transform p) => SetParent(p, true);

        // worldPositionStays keeps the world position, rotation and scale.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p is null ? ws : Vector3.Unscale(ws, p.lossyScale);
            }
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Engine.Activate(go);
            else Engine.Deactivate(go);
        }

        // A path of direct children "a/b", inactive ones included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.go._name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, atEndOfFrame;
        internal int frame;
        internal float until;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    // Stand-in only: the host's side of the engine (frame loop, prefabs, reset) for the player and tests.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();
        static GameObject holder;
        static int frameCount;

        // The live GameObjects in creation order (a snapshot).
        public static IReadOnlyList<GameObject> Objects => objects.ToArray();

        // An inactive "Prefabs" object: prefabs built under it never wake.
        public static Transform PrefabHolder
        {
            get
            {
                if (holder == null)
                {
                    holder = new GameObject("Prefabs");
                    holder.SetActive(false);
                }
                return holder.transform;
            }
        }

        // The asset database behind Resources.Load<GameObject>.
        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;
        internal static GameObject Prefab(string path) => prefabs.TryGetValue(path, out GameObject p) ? p : null;

        public static void Frame(float seconds = 1f / 60f)
        {
            frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            behaviours.RemoveAll(b => b.destroyed);
            RunStarts();
            // FixedUpdate and the 2D physics step run exactly once per frame here, with the
            // frame's scaled delta. Unity runs them on a fixed timestep, zero or several times per
            // frame. Example: Frame(0.1f) at timeScale 1 gives one FixedUpdate of 0.1 s here,
            // while Unity with a 0.02 s step runs five.
            if (Time.deltaTime > 0)
            {
                Run("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            RunStarts();
            Run("Update");
            RunCoroutines(false);
            Run("LateUpdate");
            RunCoroutines(true);
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            prefabs.Clear();
            holder = null;
            frameCount = 0;
            Time.timeScale = 1;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.Clear();
            Physics2D.Reset();
            Resources.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
            Umeng.Analytics.Reset();
            Purchaser.Reset();
        }

        static void Run(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Message(mb, message, null);
        }

        static void RunStarts()
        {
            if (pendingStarts.Count == 0) return;
            MonoBehaviour[] pending = pendingStarts.ToArray();
            pendingStarts.Clear();
            foreach (MonoBehaviour mb in pending)
            {
                if (mb.destroyed || mb.started) continue;
                if (!mb.live) { pendingStarts.Add(mb); continue; }
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
        }

        // The message method of that name on the type or its bases, whatever its access.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        // Calls the method if mb has it (with arg when it takes one); false when it has none.
        internal static bool Message(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return false;
            Invoke(m, mb, arg);
            return true;
        }

        static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            return m == null ? null : Invoke(m, mb, null);
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        static object Invoke(MethodInfo m, object target, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static Component Attach(GameObject go, Component c, bool wake)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (wake && go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.live) return;
            mb.live = true;
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStarts.Add(mb);
            }
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        // go has become active in the hierarchy: Awake then OnEnable for each behaviour, in hierarchy order.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.go.activeInHierarchy) Activate(t.go);
        }

        // go has become inactive in the hierarchy: its coroutines end, OnDisable where enabled.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb) continue;
                StopCoroutines(mb);
                Disable(mb);
            }
            foreach (Transform t in go.transform.children.ToArray()) Deactivate(t.go);
        }

        internal static void Destroy(Object obj)
        {
            // Destruction here is immediate: OnDisable and OnDestroy run inside this call, and the
            // object compares equal to null at once. Unity defers destruction to the end of the
            // current frame, so there the object still tests non-null until then.
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                Kill(go);
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity refuses it too, but logs
                // an error that says to destroy the GameObject instead.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform t in go.transform.children.ToArray()) Kill(t.go);
        }

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.go;
            // Unity can instantiate any Object, such as a ScriptableObject or a Material; this
            // stub throws for anything that is neither a GameObject nor a component.
            if (src is null) throw new ArgumentException("The stand-in only instantiates GameObjects and components");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root._name = src._name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            if (parent is not null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            if (place)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (root.activeInHierarchy) Activate(root);
            return original is Component oc ? map[oc] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src._name) { active = src.active, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.lp = src.transform.lp;
            go.transform.lr = src.transform.lr;
            go.transform.ls = src.transform.ls;
            foreach (Component c in src.components)
                if (c is not Transform) map[c] = Attach(go, (Component)Activator.CreateInstance(c.GetType(), true), false);
            foreach (Transform t in src.transform.children)
            {
                Transform child = CloneTree(t.go, map).transform;
                child.parentT = go.transform;
                go.transform.children.Add(child);
            }
            return go;
        }

        // Public and [SerializeField] fields, and every field of the engine's own components (except [NonSerialized]).
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Type type = from.GetType();
            if (!serialized.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Engine).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            fields.Add(f);
                }
                serialized[type] = fields;
            }
            foreach (FieldInfo f in fields) f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        // References into the original hierarchy point at the clone's counterparts; arrays and lists are new.
        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list) copy.Add(MapValue(e, map));
                return copy;
            }
            // Any other value is copied as the same reference, so a plain class instance, a
            // Dictionary or any other object held in a field is shared between original and clone.
            // Unity's serializer instead gives the clone its own deep copy of serializable class
            // fields and does not copy types it cannot serialize.
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb };
            co.routine = routine;
            mb.routines ??= new List<Coroutine>();
            mb.routines.RemoveAll(c => c.done);
            mb.routines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            if (mb.routines == null) return;
            foreach (Coroutine co in mb.routines) co.done = true;
            mb.routines.Clear();
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            co.atEndOfFrame = false;
            co.until = float.NegativeInfinity;
            co.frame = frameCount + 1;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); co.done = true; return; }
            // Any other yielded value, including a nested Coroutine or IEnumerator, just resumes
            // on the next frame here; Unity would wait until that nested routine finishes.
            if (!more) co.done = true;
            else if (co.routine.Current is WaitForSeconds w) co.until = Time.time + w.seconds;
            else if (co.routine.Current is WaitForEndOfFrame) co.atEndOfFrame = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool ready = endOfFrame ? co.atEndOfFrame
                    : !co.atEndOfFrame && frameCount >= co.frame && Time.time >= co.until;
                if (ready) Step(co);
            }
        }
    }
}
