// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (lifecycle, coroutines), Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public partial class Object
    {
        static int s_nextId;
        internal int m_id = Interlocked.Increment(ref s_nextId);
        internal bool m_destroyed;
        string m_name = "";
        public HideFlags hideFlags;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        public int GetInstanceID() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Unity's comparison: a destroyed object equals null.
        static bool Same(Object a, Object b)
        {
            bool an = a is null, bn = b is null;
            if (an && bn) return true;
            if (bn) return a.m_destroyed;
            if (an) return b.m_destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_destroyed;
        public override bool Equals(object other) => other is Object o ? Same(this, o) : other == null && m_destroyed;
        public override int GetHashCode() => m_id;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Engine.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, false, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            Engine.s_pendingDestroy.Add((obj, Engine.s_time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the target's root object alive when a new
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindSceneObjects(type, true)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindSceneObjects(typeof(T), false).ConvertAll(x => (T)x).ToArray();
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly RectTransform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_asset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, so GetComponent<RectTransform> finds
            // one on any object; in Unity only UI objects carry a RectTransform and others a plain
            // Transform.
            m_transform = new RectTransform();
            Attach(m_transform);
            Engine.s_roots.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        // Prefab content (Engine.CreateAsset and its children) gets no callbacks.
        internal bool IsAsset { get { Transform t = m_transform; while (t.m_parent != null) t = t.m_parent; return t.m_gameObject.m_asset; } }
        internal bool IsLive => !m_destroyed && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) mb.RefreshState();
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            c.OnAttach();
        }

        internal Component Find(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Stand-in rule: a missing concrete component is added, as a placeholder for prefab content.
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            if (c == null && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !type.ContainsGenericParameters && !typeof(Transform).IsAssignableFrom(type))
                c = AddComponent(type);
            return c;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)Find(typeof(T));
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && c is T t) list.Add(t);
            foreach (Transform child in go.m_transform.m_children) Collect(child.m_gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (t.m_gameObject.activeInHierarchy && t.m_gameObject.Find(typeof(T)) is Component c) return (T)(object)c;
            return default;
        }

        // Active scene objects only; a name with '/' is a path.
        public static GameObject Find(string name)
        {
            // A leading '/' is dropped and the first part may match an object at any depth,
            // whereas Unity ties a path that starts with '/' to a root object.
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform cur = go.m_transform;
                for (int i = 1; i < parts.Length && cur != null; i++)
                    cur = cur.m_children.Find(c => c.name == parts[i] && c.m_gameObject.activeSelf);
                if (cur != null) return cur.m_gameObject;
            }
            return null;
        }

        // Stand-in rule: makes an object with the tag when no active one has it.
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return new GameObject(tag) { tag = tag };
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public partial class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.m_transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string t) => m_gameObject.tag == t;
        internal override string GetName() => m_gameObject != null ? m_gameObject.name : base.GetName();
        internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        // Engine components that need to be found each frame (cameras, colliders) register here.
        internal virtual void OnAttach() { }
        internal virtual void OnDetach() { }
    }

    public partial class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) mb.RefreshState();
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_inAwake, m_live, m_started;
        Engine.MessageTable m_messages;
        internal Engine.MessageTable Msgs => m_messages ??= Engine.Messages(GetType());

        internal override void OnAttach() => Engine.s_behaviours.Add(this);

        // Brings Awake/OnEnable/OnDisable up to date with the object's activity and enabled flag.
        internal void RefreshState()
        {
            if (m_destroyed || m_inAwake) return;
            var messages = Msgs;
            if (!m_gameObject.IsLive)
            {
                Engine.StopCoroutines(this);
                if (m_live)
                {
                    m_live = false;
                    Engine.Call(this, messages.OnDisable);
                }
                return;
            }
            if (!m_awoken)
            {
                m_awoken = m_inAwake = true;
                Engine.Call(this, messages.Awake);
                m_inAwake = false;
                if (m_destroyed || !m_gameObject.IsLive) return;
            }
            if (m_enabled && !m_live)
            {
                m_live = true;
                Engine.Call(this, messages.OnEnable);
            }
            else if (!m_enabled && m_live)
            {
                m_live = false;
                Engine.Call(this, messages.OnDisable);
            }
        }

        // Runs to the first yield at once; fails on an inactive object as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.s_coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.s_coroutines)
                if (co.m_owner == this && co.m_routine == routine) co.m_done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public static void print(object message) => Debug.Log(message);
    }

    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    // Unity runs it as a nested routine that yields null while keepWaiting.
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        int m_waitFrame;
        double m_waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            m_stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => m_wait is WaitForEndOfFrame;

        internal bool Ready(bool endOfFrame)
        {
            switch (m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && Time.frameCount >= m_waitFrame;
                case WaitForSeconds _: return !endOfFrame && Engine.s_time >= m_waitUntil && Time.frameCount > m_waitFrame;
                case Coroutine c: return !endOfFrame && c.m_done;
                default: return !endOfFrame && Time.frameCount > m_waitFrame;
            }
        }

        // Runs until the next yield that waits; nested routines run at once.
        internal void Advance()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    m_done = true;
                    Debug.LogException(e);
                    return;
                }
                if (m_done) return;
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = y;
                m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) m_waitUntil = Engine.s_time + w.m_seconds;
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
