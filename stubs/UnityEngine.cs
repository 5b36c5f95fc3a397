// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Events).
// Not the engine: no renderer, physics solver or editor. It keeps a plain object hierarchy, calls the
// scripts' message methods the way Unity does, runs coroutines, and lets the host program (Host)
// register scenes, run frames, press inputs and report trigger contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part: scenes, frames, inputs and trigger contacts.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static readonly Dictionary<int, (string path, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static List<Behaviour> deferred;
        internal static int? pendingScene;
        internal static float fixedAccumulator;
        public static int ActiveScene = -1;

        /// <summary>Registers the code that builds a scene, as the build settings list it.</summary>
        public static void RegisterScene(int buildIndex, string path, Action build) { scenes[buildIndex] = (path, build); }

        /// <summary>Builds objects as a scene file would: Awake and OnEnable run once every field is set.</summary>
        public static void Build(Action build)
        {
            var outer = deferred;
            deferred = new List<Behaviour>();
            try { build(); }
            finally
            {
                var list = deferred;
                deferred = outer;
                foreach (var b in list) b.Activate();
            }
        }

        /// <summary>Drops every object, kept or not, and resets time and input: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.DestroyNow();
            objects.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            ActiveScene = -1;
            Time.Reset();
            Input.Reset();
            Application.isQuitting = false;
            UnityEngine.EventSystems.EventSystem.current = null;
            SceneManagement.SceneManager.ClearLoaded();
            AssetBundle.loaded.Clear();
        }

        /// <summary>Loads a registered scene at once, as the engine does at startup.</summary>
        public static void LoadScene(int buildIndex) { pendingScene = buildIndex; ProcessSceneLoad(); }

        internal static void ProcessSceneLoad()
        {
            if (pendingScene == null) return;
            int index = pendingScene.Value;
            pendingScene = null;
            // An unregistered index throws here, which for SceneManager.LoadScene happens at the
            // end of the frame; Unity logs an error and loads nothing.
            if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered");
            foreach (var go in objects.ToList())
                if (go.transform.parent == null && !go.keep) go.DestroyNow();
            ActiveScene = index;
            Build(scenes[index].build);
            SceneManagement.SceneManager.RaiseLoaded();
        }

        public static void Frames(int count, float dt = 1 / 60f) { for (int i = 0; i < count; i++) Frame(dt); }

        /// <summary>Runs frames until the given scaled or real seconds have passed.</summary>
        public static void Seconds(float seconds, float dt = 1 / 60f) { Frames(Mathf.CeilToInt(seconds / dt), dt); }

        public static void Frame(float dt = 1 / 60f)
        {
            Time.BeginFrame(dt);
            foreach (var b in Behaviours()) if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Send("Start"); }
            fixedAccumulator += Time.deltaTime;
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) b.Send("Update");
            foreach (var b in Behaviours()) if (b is MonoBehaviour mb && mb.isActiveAndEnabled) mb.StepCoroutines();
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) b.Send("LateUpdate");
            EndFrame();
            Input.EndFrame();
        }

        /// <summary>One physics step: FixedUpdate, then every simulated body moves by its velocity.</summary>
        public static void FixedStep()
        {
            float dt = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) b.Send("FixedUpdate");
            foreach (var go in objects.ToList())
            {
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb != null && go.activeInHierarchy)
                    go.transform.position += (Vector3)(rb.velocity * Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
        }

        internal static void EndFrame()
        {
            DestroyDue();
            ProcessSceneLoad();
            // A copy that destroys itself in Awake, as a duplicate singleton does, is gone before its Start.
            DestroyDue();
        }

        static void DestroyDue()
        {
            foreach (var p in pendingDestroy.ToList())
                if (p.at <= Time.time) { pendingDestroy.Remove(p); Object.DestroyNow(p.obj); }
        }

        internal static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToList())
                foreach (var c in go.components.ToList())
                    if (c is Behaviour b) list.Add(b);
            return list;
        }

        public static void TriggerEnter(GameObject a, GameObject b) { Contact("OnTriggerEnter2D", a, b); }
        public static void TriggerStay(GameObject a, GameObject b) { Contact("OnTriggerStay2D", a, b); }
        public static void TriggerExit(GameObject a, GameObject b) { Contact("OnTriggerExit2D", a, b); }

        /// <summary>An inactive object has no collider, so a contact with it reaches nobody.</summary>
        static void Contact(string message, GameObject a, GameObject b)
        {
            // Messages reach both objects whether or not either has a collider, is a trigger or
            // has a Rigidbody2D, and the other's Collider2D is passed even when it is null. Unity
            // needs colliders, one of them a trigger, and a body before these messages fire.
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            var ca = a.GetComponent<Collider2D>();
            var cb = b.GetComponent<Collider2D>();
            // Only active and enabled scripts hear the contact. Unity also sends trigger messages
            // to disabled MonoBehaviours on an active object.
            foreach (var c in a.components.ToList()) if (c is Behaviour be && be.isActiveAndEnabled) be.Send(message, cb);
            foreach (var c in b.components.ToList()) if (c is Behaviour be && be.isActiveAndEnabled) be.Send(message, ca);
        }

        /// <summary>Calls an animation event on the object's scripts, as an Animator clip would.</summary>
        public static void AnimationEvent(GameObject go, string method)
        {
            foreach (var c in go.components.ToList()) if (c is Behaviour b && b.isActiveAndEnabled) b.Send(method);
        }
    }

    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Host.pendingDestroy.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Host.objects.ToList())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) return t;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, false, position, rotation);

        static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Only a GameObject or a component is handled. For anything else, such as a
            // ScriptableObject, which Unity's Instantiate copies, the cast gives null and this
            // line throws a NullReferenceException.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Host.Build(() =>
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                Vector3 world = source.transform.position;
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
                else if (worldStays && parent != null) copy.transform.position = world;
            });
            if (original is GameObject) return copy as T;
            return map[original] as T;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfField = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static readonly Assembly stubs = typeof(Object).Assembly;

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    bool serialized = t.Assembly == stubs || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (t.Assembly == stubs && (f.Name == "parentField" || f.Name == "children" || f.Name == "started" || f.Name == "awoken" || f.Name == "onEnabled" || f.Name == "routines")) continue;
                    if (!serialized) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array arr && !(value is string))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other value, such as a Dictionary or an instance of a [Serializable] class, is
            // shared by reference between the original and the copy. Unity deep-copies
            // serializable classes and leaves fields it cannot serialize at the copy's own initial
            // value.
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keep;
        /// <summary>
        /// Any string is accepted. In Unity, setting a tag that is not defined in the project's tag
        /// list throws a UnityException.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform))) { foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t); }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            var before = Subtree().Select(g => (g, g.activeInHierarchy)).ToList();
            activeSelfField = value;
            foreach (var (g, was) in before)
            {
                bool now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.components.ToList())
                    if (c is Behaviour b) { if (now) b.Activate(); else b.Deactivate(); }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Subtree()) yield return g;
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (c is Behaviour b)
            {
                if (Host.deferred != null) Host.deferred.Add(b);
                else b.Activate();
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b && activeInHierarchy) b.Deactivate();
            // OnDestroy is sent here, and in DestroyNow, even to a script whose object was never
            // active. Unity calls OnDestroy only on objects that have been active before.
            if (c is Behaviour b2) b2.Send("OnDestroy");
            components.Remove(c);
            c.destroyed = true;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            bool active = activeInHierarchy;
            foreach (var c in components.ToList())
                if (c is Behaviour b) { if (active) b.Deactivate(); b.Send("OnDestroy"); }
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            Host.objects.Remove(this);
        }

        /// <summary>
        /// Matches whole names only. Unity's GameObject.Find treats a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives an empty array here; Unity throws a UnityException for
        /// it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        GameObject go;
        internal virtual void Attach(GameObject owner) { go = owner; }
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        internal bool awoken, started, onEnabled;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject.activeInHierarchy) { if (value) Activate(); else Deactivate(); }
            }
        }
        public bool isActiveAndEnabled => !destroyed && enabledField && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            if (!awoken) { awoken = true; Send("Awake"); }
            if (enabledField && !onEnabled && !destroyed && gameObject.activeInHierarchy) { onEnabled = true; Send("OnEnable"); }
        }
        internal void Deactivate()
        {
            // Turning enabled off also comes here and stops every coroutine, and disabled scripts
            // are not stepped. In Unity, disabling a MonoBehaviour leaves its coroutines running;
            // only deactivating its GameObject or destroying it stops them.
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (onEnabled) { onEnabled = false; Send("OnDisable"); }
        }

        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!cache.TryGetValue(key, out var m))
            {
                for (Type t = GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= args.Length);
                cache[key] = m;
            }
            if (m == null) return;
            object result;
            // An exception from a message method is rethrown to whoever ran the frame, which cuts
            // the rest of the frame short. Unity logs the exception and goes on calling the other
            // scripts.
            try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine && this is MonoBehaviour mb) mb.StartCoroutine(routine);
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal object waiting;
        internal float waitUntil;
        internal bool done;
    }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine };
            if (!isActiveAndEnabled)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                co.done = true;
                return co;
            }
            routines.Add(co);
            Advance(co);
            return co;
        }
        public void StopCoroutine(Coroutine co) { if (co != null) { co.done = true; routines.Remove(co); } }
        public void StopCoroutine(IEnumerator routine) { foreach (var co in routines.Where(c => c.routine == routine).ToList()) StopCoroutine(co); }
        public void StopAllCoroutines() { foreach (var co in routines.ToList()) co.done = true; routines.Clear(); }

        void Advance(Coroutine co)
        {
            if (co.done) return;
            bool more = co.routine.MoveNext();
            if (co.done) return;
            if (!more) { co.done = true; routines.Remove(co); return; }
            co.waiting = co.routine.Current;
            if (co.waiting is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
            if (co.waiting is IEnumerator nested) co.waiting = StartCoroutine(nested);
        }

        internal void StepCoroutines()
        {
            foreach (var co in routines.ToList())
            {
                if (co.done || !isActiveAndEnabled) continue;
                if (co.waiting is WaitForSeconds && Time.time < co.waitUntil) continue;
                if (co.waiting is Coroutine inner && !inner.done) continue;
                Advance(co);
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Awake and OnEnable are not sent to the new instance, whereas Unity calls them when it
        /// creates a ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
        public void SetSiblingIndex(int index) { if (parentField == null) return; parentField.children.Remove(this); parentField.children.Insert(Math.Min(index, parentField.children.Count), this); }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRot = rotation;
            var before = gameObject.Subtree().Select(g => (g, g.activeInHierarchy)).ToList();
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = world; rotation = worldRot; }
            foreach (var (g, was) in before)
                if (g.activeInHierarchy != was)
                    foreach (var c in g.components.ToList()) if (c is Behaviour b) { if (!was) b.Activate(); else b.Deactivate(); }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObject.Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// These are plain fields, not tied to sizeDelta or anchoredPosition. In Unity all of these
        /// values are derived from the same anchors and offsets.
        /// </summary>
        public Vector2 offsetMin, offsetMax;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// Assumes a centred pivot. In Unity the rect's position follows the pivot, and its size
        /// depends on the anchors as well as on sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        public static float timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = 0; timeScale = 1; Host.fixedAccumulator = 0; }
        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            // No cap applies, so a long host frame can run many fixed steps. Unity limits a
            // frame's deltaTime to Time.maximumDeltaTime, a third of a second by default.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    /// <summary>Buttons and axes that the host sets; a press is "down" for the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static void Press(string button) { held.Add(button); down.Add(button); }
        public static void Release(string button) { if (held.Remove(button)) up.Add(button); }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
        /// <summary>
        /// Returns the value set by SetAxis at once. Unity's GetAxis eases key and button input
        /// toward its target over several frames. There, an axis or button that is not set up in
        /// the Input Manager throws an ArgumentException instead of giving 0 or false.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// Only the sign survives, so 0.3 gives 1. Unity's GetAxisRaw passes a joystick's analogue
        /// value through unchanged.
        /// </summary>
        public static float GetAxisRaw(string name) { float v = GetAxis(name); return v > 0 ? 1 : v < 0 ? -1 : 0; }
    }

    /// <summary>Preferences kept in a plain file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = FilePath;
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('\t');
                            if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                }
                return values;
            }
        }
        /// <summary>
        /// Every SetInt, SetFloat and DeleteKey rewrites the whole file at once. Unity keeps
        /// changes in memory and writes them on Save or when the application quits.
        /// </summary>
        static void Write(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Write(key, "i" + value);
        public static void SetFloat(string key, float value) => Write(key, "f" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v[0] == 'f' ? float.Parse(v.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    public static class Application
    {
        public static string dataPath = Path.Combine(Path.GetTempPath(), "unity-host", "Data");
        /// <summary>
        /// Both paths are settable folders under the system temp directory; Unity's dataPath and
        /// persistentDataPath are read-only and set by the platform.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-host", "Persistent");
        public static int targetFrameRate = -1;
        public static bool isQuitting;
        /// <summary>
        /// Only raises the flag and logs. Unity's Quit ends the player, and it is ignored in the
        /// Editor.
        /// </summary>
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit"); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// A fixed list; Unity reports the display modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions = {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        /// <summary>
        /// Takes effect at once, whereas Unity applies a resolution change when the current frame
        /// finishes.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        static int level;
        /// <summary>
        /// Fixed names; Unity's come from the project's quality settings.
        /// </summary>
        public static string[] names = { "Low", "Medium", "High" };
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static bool Quiet;
        public static readonly List<string> Logged = new List<string>();
        static void Write(string kind, object message)
        {
            string line = kind + message;
            Logged.Add(line);
            if (!Quiet) Console.WriteLine(line);
        }
        public static void Log(object message) => Write("[log] ", message);
        public static void LogError(object message) => Write("[error] ", message);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned; in Unity the float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0, length);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public float magnitude => Mathf.Sqrt(x * x + y * y);
        public float sqrMagnitude => x * x + y * y;
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
        public override string ToString() => "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        public override string ToString() => "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized;
            float h = angle * Mathf.Deg2Rad / 2, s = Mathf.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
        }
        // Unity's order: Z first, then X, then Y.
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public Vector3 eulerAngles
        {
            get
            {
                float sinx = 2 * (w * x - y * z);
                float ex = Mathf.Abs(sinx) >= 1 ? Mathf.Sign(sinx) * 90 : (float)Math.Asin(sinx) * Mathf.Rad2Deg;
                float ey = Mathf.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
                float ez = Mathf.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
                return new Vector3(Mathf.Repeat(ex, 360), Mathf.Repeat(ey, 360), Mathf.Repeat(ez, 360));
            }
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        /// <summary>
        /// Compares each channel within 1e-4. Unity compares colours as four-component vectors,
        /// equal when their squared distance is below about 1e-10.
        /// </summary>
        public static bool operator ==(Color a, Color b) => Mathf.Abs(a.r - b.r) < 1e-4f && Mathf.Abs(a.g - b.g) < 1e-4f && Mathf.Abs(a.b - b.b) < 1e-4f && Mathf.Abs(a.a - b.a) < 1e-4f;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode();
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin => x; public float yMin => y; public float xMax => x + width; public float yMax => y + height;
    }

    // Art and rendering: plain state only.
    public class Sprite : Object { }
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Material : Object { }
    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        /// <summary>On screen: enabled, active and inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                var cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
                Vector3 v = cam.WorldToViewportPoint(transform.position);
                // Only the object's position is tested against the main camera. Unity's isVisible
                // is true whenever any camera, the Scene view included, would draw the renderer's
                // bounds.
                return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
            }
        }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Does not check whether the Camera component is enabled. Unity's Camera.main is the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public float orthographicSize = 5f;
        public Shader replacementShader;
        /// <summary>
        /// Only the shader is kept and the tag is ignored; in Unity the tag decides which objects'
        /// shaders are replaced.
        /// </summary>
        public void SetReplacementShader(Shader shader, string tag) => replacementShader = shader;
        public void ResetReplacementShader() => replacementShader = null;
        /// <summary>Orthographic projection of a world point into the view, 0 to 1 on each axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * Screen.width / Screen.height;
            return new Vector3((p.x - c.x + halfW) / (2 * halfW), (p.y - c.y + halfH) / (2 * halfH), p.z - c.z);
        }
    }

    public struct AnimatorStateInfo { }
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Keeps the triggers and bools it is given; plays nothing.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> Triggers = new List<string>();
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        /// <summary>
        /// A trigger stays listed until ResetTrigger, and setting it twice lists it twice. In Unity
        /// a trigger is a single flag that a transition consumes.
        /// </summary>
        public void SetTrigger(string name) => Triggers.Add(name);
        public void ResetTrigger(string name) => Triggers.Remove(name);
        public void SetBool(string name, bool value) => Bools[name] = value;
        public bool GetBool(string name) => Bools.TryGetValue(name, out var v) && v;
        /// <summary>The state machine behaviours on the controller's states.</summary>
        public readonly List<StateMachineBehaviour> StateBehaviours = new List<StateMachineBehaviour>();
        /// <summary>The host's part: the current state ends, as a transition out of it would.</summary>
        public void ExitState(int layerIndex = 0) { foreach (var b in StateBehaviours.ToList()) b.OnStateExit(this, new AnimatorStateInfo(), layerIndex); }
    }

    // Physics 2D, plain: bodies move by their velocity each physics step; contacts come from the host.
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f;
        public RigidbodyType2D bodyType;
        public PhysicsMaterial2D sharedMaterial;
        /// <summary>A force over one physics step, on a body of mass 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;
        internal Vector2 Center => (Vector2)transform.position + offset;
        internal Vector2 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                if (this is CircleCollider2D c) return new Vector2(c.radius * Mathf.Abs(s.x), c.radius * Mathf.Abs(s.y));
                Vector2 size = this is BoxCollider2D b ? b.size : new Vector2(1, 1);
                return new Vector2(size.x * Mathf.Abs(s.x) / 2, size.y * Mathf.Abs(s.y) / 2);
            }
        }
        /// <summary>Separation of the two shapes (negative when they overlap): exact for two circles,
        /// by bounding boxes otherwise.</summary>
        public ColliderDistance2D Distance(Collider2D other)
        {
            Vector2 a = Center, b = other.Center, ea = HalfExtents, eb = other.HalfExtents;
            float distance;
            if (this is CircleCollider2D && other is CircleCollider2D)
                distance = (a - b).magnitude - ea.x - eb.x;
            else
            {
                float dx = Mathf.Abs(a.x - b.x) - ea.x - eb.x, dy = Mathf.Abs(a.y - b.y) - ea.y - eb.y;
                distance = dx < 0 && dy < 0 ? Mathf.Max(dx, dy) : Mathf.Sqrt(Mathf.Max(dx, 0) * Mathf.Max(dx, 0) + Mathf.Max(dy, 0) * Mathf.Max(dy, 0));
            }
            return new ColliderDistance2D { distance = distance };
        }
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public struct ColliderDistance2D { public float distance; }

    /// <summary>Reads a plain bundle file: its lines name scene paths ("scene: path") and assets.</summary>
    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        readonly List<string> scenePaths = new List<string>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (loaded.TryGetValue(full, out var already) && !already.destroyed)
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(path)) return null;
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            foreach (var raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith("scene:")) bundle.scenePaths.Add(line.Substring(6).Trim());
                else bundle.assets[line] = new Sprite { name = line };
            }
            loaded[full] = bundle;
            return bundle;
        }
        public string[] GetAllScenePaths() => scenePaths.ToArray();
        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out var a) ? a as T : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name, path;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; }
        public static void LoadScene(string sceneName)
        {
            foreach (var s in Host.scenes)
                if (s.Value.path == sceneName || System.IO.Path.GetFileNameWithoutExtension(s.Value.path) == sceneName) { Host.pendingScene = s.Key; return; }
            // An unknown name throws at once here; Unity logs this message as an error and goes on
            // without loading.
            throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
        }
        /// <summary>Heard once a loaded scene's objects have had Awake and OnEnable, before any Start.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        internal static void ClearLoaded() => sceneLoaded = null;
        public static Scene GetActiveScene()
        {
            var found = Host.scenes.TryGetValue(Host.ActiveScene, out var s);
            return new Scene { buildIndex = Host.ActiveScene, path = found ? s.path : null, name = found ? System.IO.Path.GetFileNameWithoutExtension(s.path) : null };
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) { foreach (var l in listeners.ToList()) l(arg); }
    }
}
