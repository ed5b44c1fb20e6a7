// Stand-in for the Unity engine's object model and player loop (the host engine is not rebuilt): GameObjects,
// components, MonoBehaviour messages, coroutines, Invoke, scenes' lifetimes and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
    /// <summary>
    /// RequireComponent is only a marker here and AddComponent never adds the named type. In Unity,
    /// adding a component also adds each component it requires.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) && IsNull(b) || !IsNull(a) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name here. Unity's ToString appends the object's type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Instantiate(original, parent, true, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
        public static T FindObjectOfType<T>() where T : Object => Engine.Components.OfType<T>().FirstOrDefault(c => c is Component k && k.gameObject.activeInHierarchy);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal int sceneHandle;
        public Transform transform { get; internal set; }
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag here. In Unity, setting a tag that is not defined in
        /// the tag manager throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("GameObject") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            sceneHandle = Engine.NewObjectScene;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Objects.Add(this);
            foreach (var t in types.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(t);
            }
        }

        public GameObject gameObject => this;
        public Scene scene => Engine.SceneOf(sceneHandle);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            if (!value && before)
            {
                Engine.Deactivate(this);
            }
            active = value;
            if (value && activeInHierarchy)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Walks every descendant, inactive ones included, and GetComponentInChildren above takes
        /// its first result from this. Unity's overloads without includeInactive skip components on
        /// inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Descendants().SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        /// <summary>
        /// A message that no component has does nothing here. Unity's default SendMessage option
        /// requires a receiver and logs an error when none has the method.
        /// </summary>
        public void SendMessage(string method, object value = null) => Engine.SendMessage(this, method, value);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.Invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.owner == this);
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal float waitUntil;
        internal Func<bool> waitWhile;
        internal Coroutine waitFor;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitWhile : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>The host's side of the engine: it loads the first scene and runs one frame at a time.</summary>
    public static class Host
    {
        /// <summary>Exceptions thrown by the game's messages, logged as Unity logs them and kept for the host to see.</summary>
        public static List<Exception> Errors => Engine.Errors;
        public static void Frame() => Engine.Frame();
        public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }
        public static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds / Time.fixedDeltaTime));
        /// <summary>Destroys every object and forgets all state, as a fresh start of the player.</summary>
        public static void Reset() => Engine.Reset();
        public static IEnumerable<GameObject> Objects => Engine.Objects.Where(o => !o.destroyed);
        public static GameObject Find(string name) => Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Objects.FirstOrDefault(o => o.name == name);
        /// <summary>Sends a message such as OnApplicationPause to every active behaviour.</summary>
        public static void Broadcast(string method, object value) { foreach (var b in Engine.Live()) Engine.Call(b, method, value); }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Exception> Errors = new List<Exception>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
        internal static int Loading;
        internal static int NewObjectScene => SceneManager.NewObjectScene;

        internal static IEnumerable<Component> Components => Objects.Where(o => !o.destroyed).SelectMany(o => o.components).Where(c => !c.destroyed);
        internal static List<Behaviour> Live() => Components.OfType<Behaviour>().Where(b => b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();

        internal static Scene SceneOf(int handle) => SceneManager.SceneOf(handle);

        internal static void Reset()
        {
            foreach (var o in Objects.ToList())
            {
                if (!o.destroyed && o.transform.parent == null) DestroyNow(o);
            }
            Objects.Clear(); Coroutines.Clear(); Invokes.Clear(); pendingDestroy.Clear(); pendingAwake.Clear(); Errors.Clear();
            Loading = 0;
            SceneManager.ResetState();
            Time.Reset();
            Input.Reset();
            iTween.Reset();
            Physics.Reset();
            VvrController.Reset();
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b)
            {
                if (Loading > 0) pendingAwake.Add(b);
                else if (b.gameObject.activeInHierarchy) Awaken(b);
            }
        }

        /// <summary>Awakes what was built while loading, once every field is joined.</summary>
        internal static void EndLoading()
        {
            if (--Loading > 0) return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var b in list)
            {
                if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) Awaken(b);
            }
        }

        static void Awaken(Behaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.Descendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (Loading > 0 && !b.awoken) continue;
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.Descendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                    if (b is MonoBehaviour m) StopCoroutines(m);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var t in go.transform.Descendants().Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                        if (c is MonoBehaviour m) StopCoroutines(m);
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    iTween.Forget(t.gameObject);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Moves the whole root hierarchy of any object given here. Unity applies
            // DontDestroyOnLoad only to root GameObjects or components on them, and logs a warning
            // for any other object.
            foreach (var t in go.transform.root.Descendants()) t.gameObject.sceneHandle = SceneManager.DontDestroyHandle;
        }

        internal static void Frame()
        {
            SceneManager.ProcessPending();
            Time.BeginFrame();
            foreach (var b in Live())
            {
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Time.InFixed = true;
            // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times a
            // frame, depending on how much fixed time has passed.
            foreach (var b in Live().Where(b => b.started)) Call(b, "FixedUpdate");
            Physics.Step();
            Time.InFixed = false;
            foreach (var b in Live().Where(b => b.started)) Call(b, "Update");
            foreach (var i in Invokes.Where(i => i.at <= Time.time).ToList())
            {
                Invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method);
            }
            foreach (var c in Coroutines.ToList()) Step(c);
            Coroutines.RemoveAll(c => c.done);
            iTween.Step();
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            Objects.RemoveAll(o => o.destroyed);
            Input.EndFrame();
            VvrController.EndFrame();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in Coroutines.Where(c => c.owner == owner)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed) { c.done = true; return; }
            if (Time.time < c.waitUntil) return;
            if (c.waitWhile != null) { if (Safe(c.waitWhile)) return; c.waitWhile = null; }
            if (c.waitFor != null) { if (!c.waitFor.done) return; c.waitFor = null; }
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Log(e); c.done = true; return; }
                if (!more) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.waitUntil = Time.time + w.seconds - 1e-4f; return;
                    case WaitWhile w: c.waitWhile = w.predicate; if (Safe(w.predicate)) return; c.waitWhile = null; continue;
                    case Coroutine other: c.waitFor = other; if (!other.done) return; c.waitFor = null; continue;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return;
                }
            }
            c.done = true;
        }

        static bool Safe(Func<bool> f)
        {
            try { return f(); }
            catch (Exception e) { Log(e); return false; }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                // Message names match here without regard to case. In Unity, a message such as
                // Awake is called only when the method has that exact name.
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message the way Unity does: by name, private or public, and logs what it throws.</summary>
        internal static bool Call(Component target, string method, object value = null)
        {
            var m = Find(target.GetType(), method);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : Convert(value, ps[0].ParameterType);
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Log(e.InnerException); }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IConvertible) return System.Convert.ChangeType(value, type);
            return value;
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) Call(c, method, value);
        }

        internal static void Guard(Action call)
        {
            try { call(); }
            catch (Exception e) { Log(e); }
        }

        internal static void Log(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is Material mat) return (T)(Object)new Material(mat);
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Loading++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, 0);
                }
                if (parent != null) copy.transform.SetParent(parent, false);
                if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
                else if (parent == null) { copy.transform.localPosition = source.transform.position; copy.transform.localRotation = source.transform.rotation; }
                int scene = parent != null ? parent.gameObject.sceneHandle : SceneManager.ActiveHandle;
                foreach (var t in copy.transform.Descendants()) t.gameObject.sceneHandle = scene;
            }
            finally { EndLoading(); }
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : ""), source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.layer = source.layer;
            go.tag = source.tag;
            go.active = source.active;
            map[source] = go;
            var t = go.transform; var s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform rs) ((RectTransform)t).sizeDelta = rs.sizeDelta;
            map[s] = t;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = go;
                clone.name = go.name;
                go.components.Add(clone);
                map[c] = clone;
                Added(clone);
            }
            foreach (var child in s.children.ToList())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        static readonly HashSet<string> skip = new HashSet<string> { "gameObject", "destroyed", "awoken", "started", "<gameObject>k__BackingField", "<name>k__BackingField" };

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                // Copies every instance field here, private and non-serialized ones included, with
                // nested values copied only to a limited depth. Unity's Instantiate carries over
                // only the serialized state of a component.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (skip.Contains(f.Name)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        /// <summary>References inside the copied hierarchy point at their copies; arrays, lists and serializable classes are copied.</summary>
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object || depth > 4) return v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(v.GetType());
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only a direct child's name here. Unity's Transform.Find also takes a
        /// slash-separated path down the hierarchy.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.Descendants()) yield return d;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (p != null && !gameObject.destroyed)
            {
                foreach (var t in Descendants()) t.gameObject.sceneHandle = p.gameObject.sceneHandle;
                if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
                else if (!wasActive && gameObject.activeInHierarchy && Engine.Loading == 0) Engine.Activate(gameObject);
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }

        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 point, Vector3 worldUp) => rotation = Quaternion.LookRotation(point - position, worldUp);
        public void LookAt(Vector3 point) => LookAt(point, Vector3.up);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// The rect is always centred here because this stub has no pivot. In Unity, the rect's
        /// position follows RectTransform.pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
