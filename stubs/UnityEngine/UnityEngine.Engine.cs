// Stand-in for the Unity player loop (Engine: frames, scene registry, cloning, destruction) and Time, Screen, Application, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

#pragma warning disable SYSLIB0050 // reads the [Serializable]/[NonSerialized] flags as Unity does

namespace UnityEngine
{
    public static partial class Engine
    {
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested;

        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double time)> s_pendingDestroy = new List<(Object, double)>();
        internal static double s_time;

        // An object outside the scene (prefab content): no callbacks, never updated; Instantiate makes scene copies.
        public static GameObject CreateAsset(string name) => new GameObject(name) { m_asset = true };

        public static List<GameObject> SceneRoots() => s_roots.FindAll(go => !go.m_asset && !go.m_destroyed);

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Step(float dt)
        {
            // smoothDeltaTime is just this frame's dt in this stub, where Unity smooths it over
            // recent frames.
            Time.deltaTime = Time.smoothDeltaTime = dt;
            s_time += dt;
            Time.frameCount++;
            StepTriggers2D();
            bool started = true;
            for (int pass = 0; started && pass < 100; pass++)
            {
                started = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_destroyed || !mb.m_live || mb.m_started) continue;
                    mb.m_started = started = true;
                    Call(mb, mb.Msgs.Start);
                }
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_live && mb.m_started) Call(mb, mb.Msgs.Update);
            RunCoroutines(false);
            try { DG.Tweening.Core.TweenRunner.Update(dt); }
            catch (Exception e) { Debug.LogException(e); }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_live && mb.m_started) Call(mb, mb.Msgs.LateUpdate);
            RunCoroutines(true);
            var due = s_pendingDestroy.FindAll(p => p.time <= s_time);
            s_pendingDestroy.RemoveAll(p => p.time <= s_time);
            foreach (var (obj, _) in due) DestroyNow(obj);
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
        }

        // Drops every object without callbacks and clears time, coroutines, tweens and prefs; the screen size stays.
        public static void Reset()
        {
            foreach (GameObject go in s_roots.ToArray()) MarkDestroyed(go);
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_overlaps.Clear();
            Prefabs.Clear();
            Resources.ResetCache();
            s_time = 0;
            Time.deltaTime = Time.smoothDeltaTime = 0f;
            Time.frameCount = 0;
            PlayerPrefs.ResetAll();
            QuitRequested = false;
            DG.Tweening.Core.TweenRunner.Reset();
        }

        public static void ApplicationPause(bool paused) => Broadcast(m => m.OnApplicationPause, paused);
        public static void ApplicationFocus(bool focus) => Broadcast(m => m.OnApplicationFocus, focus);

        public static void ApplicationQuit()
        {
            Broadcast(m => m.OnApplicationQuit, null);
            PlayerPrefs.Save();
        }

        static void Broadcast(Func<MessageTable, MethodInfo> pick, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_live) Call(mb, pick(mb.Msgs), arg == null ? null : new[] { arg });
        }

        // --- messages found by reflection (private and inherited), cached per type ---

        internal sealed class MessageTable
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy,
                OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnTriggerEnter2D;
        }

        static readonly Dictionary<Type, MessageTable> s_messages = new Dictionary<Type, MessageTable>();

        internal static MessageTable Messages(Type type)
        {
            lock (s_messages)
            {
                if (s_messages.TryGetValue(type, out MessageTable t)) return t;
                t = new MessageTable
                {
                    Awake = FindMessage(type, "Awake"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    Start = FindMessage(type, "Start"),
                    Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy"),
                    OnApplicationPause = FindMessage(type, "OnApplicationPause", typeof(bool)),
                    OnApplicationFocus = FindMessage(type, "OnApplicationFocus", typeof(bool)),
                    OnApplicationQuit = FindMessage(type, "OnApplicationQuit"),
                    OnTriggerEnter2D = FindMessage(type, "OnTriggerEnter2D", typeof(Collider2D)),
                };
                s_messages[type] = t;
                return t;
            }
        }

        static MethodInfo FindMessage(Type type, string name, params Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        // A callback's exception is logged and the frame goes on; a routine returned by a message runs as a coroutine.
        internal static void Call(MonoBehaviour mb, MethodInfo method, object[] args = null)
        {
            if (method == null || mb.m_destroyed) return;
            try
            {
                if (method.Invoke(mb, args) is IEnumerator routine && mb.m_gameObject.IsLive) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // --- activity ---

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb) mb.RefreshState();
            foreach (Transform child in go.m_transform.m_children.ToArray()) Refresh(child.m_gameObject);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.m_owner == mb) co.m_done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.IsLive) co.m_done = true;
                else if (co.Ready(endOfFrame)) co.Advance();
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        // --- scene queries ---

        internal static List<GameObject> AllSceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in s_roots)
                if (!root.m_asset && !root.m_destroyed) AddTree(root, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children) AddTree(child.m_gameObject, list);
        }

        internal static List<Object> FindSceneObjects(Type type, bool first)
        {
            var found = new List<Object>();
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
                if (first && found.Count > 0) break;
            }
            return found;
        }

        // --- destruction ---

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            AddTree(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_live)
                    {
                        mb.m_live = false;
                        Call(mb, mb.Msgs.OnDisable);
                    }
            foreach (GameObject g in all)
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb);
                        if (mb.m_awoken) Call(mb, mb.Msgs.OnDestroy);
                    }
            if (go.m_destroyed) return;
            Transform parent = go.m_transform.m_parent;
            if (parent != null) parent.m_children.Remove(go.m_transform);
            else s_roots.Remove(go);
            MarkDestroyed(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.m_live)
                {
                    mb.m_live = false;
                    Call(mb, mb.Msgs.OnDisable);
                }
                if (mb.m_awoken) Call(mb, mb.Msgs.OnDestroy);
            }
            c.m_gameObject.m_components.Remove(c);
            c.m_destroyed = true;
            c.OnDetach();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                c.OnDetach();
            }
            foreach (Transform child in go.m_transform.m_children) MarkDestroyed(child.m_gameObject);
        }

        // --- Instantiate: clones the hierarchy; engine components copy their state, scripts their serialized
        // fields as Unity does; references into the cloned hierarchy point to the clones ---

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
            if (source == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject clone = CloneTree(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyState(from, to, map);
            clone.name = source.name + "(Clone)";
            Transform st = source.m_transform, ct = clone.m_transform;
            if (parent != null) ct.SetParentRaw(parent, false);
            else clone.m_asset = false;
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                ct.position = st.position;
                ct.rotation = st.rotation;
            }
            Refresh(clone);
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name);
            if (parent == null) go.m_asset = true;
            else go.m_transform.SetParentRaw(parent, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            go.m_activeSelf = source.m_activeSelf;
            RectTransform st = source.m_transform, ct = go.m_transform;
            ct.m_localPosition = st.m_localPosition;
            ct.m_localRotation = st.m_localRotation;
            ct.m_localScale = st.m_localScale;
            map[source] = go;
            map[st] = ct;
            pairs.Add((st, ct));
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in source.m_transform.m_children) CloneTree(child.m_gameObject, ct, map, pairs);
            return go;
        }

        static void CopyState(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
            CopyFields(from, to, from.GetType(), map, 0);
        }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // Fields a clone takes over: every field an engine class declares; in game classes the ones Unity serializes.
        static FieldInfo[] CopiedFields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                    && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (engine || (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)))
                            list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_fields[type] = fields;
                return fields;
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.Assembly == typeof(Object).Assembly || ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericTypeDefinition);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in CopiedFields(type))
                f.SetValue(to, CloneValue(f.GetValue(from), f.FieldType, map, depth));
        }

        static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the clone; Unity's serializer gives a serialized
                // array, list or plain class field an empty or newly built value instead.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case string _:
                    return value;
                case Events.UnityEventBase e:
                    return e.Clone(map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), array.GetType().GetElementType(), map, depth), i);
                    return array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    Type item = value.GetType().GetGenericArguments()[0];
                    foreach (object x in list) copy.Add(CloneValue(x, item, map, depth));
                    return copy;
                case IDictionary dict:
                    return Activator.CreateInstance(value.GetType(), dict);
            }
            Type vt = value.GetType();
            if (vt.IsValueType || depth >= 10 || (vt.Namespace != null && vt.Namespace.StartsWith("System"))) return value;
            object clone = Activator.CreateInstance(vt, true);
            CopyFields(value, clone, vt, map, depth + 1);
            return clone;
        }
    }

    public partial class Object
    {
        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_id = System.Threading.Interlocked.Increment(ref s_nextId);
            copy.m_destroyed = false;
            return copy;
        }
    }

    public static partial class Time
    {
        public static float time => (float)Engine.s_time;
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static partial class Screen
    {
        /// <summary>
        /// A fixed size that changes only through Engine.SetScreen, unlike Unity, which reports the
        /// real display or window size.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Only raises a flag for the host to read; Unity ends the player here, and
        /// OnApplicationQuit messages are sent only by Engine.ApplicationQuit.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Only prints the address, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("[OpenURL] " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static partial class Debug
    {
        static void Write(string prefix, object message, LogType type, string stackTrace = "")
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(prefix + text + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) => Write("", message, LogType.Log);
        /// <summary>
        /// The context object is ignored in this stub; Unity uses it to point the Console entry at
        /// that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("WARNING: ", message, LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("ERROR: ", message, LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write("ERROR: ", exception.GetType().FullName + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
