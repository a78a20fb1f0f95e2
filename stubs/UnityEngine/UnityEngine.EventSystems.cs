// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.EventSystems (UIBehaviour, EventTrigger, event data).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Runtime listeners: removal matches by delegate equality (target and method); Invoke runs over a snapshot.
    // Persistent calls stand for the inspector's (a method with a fixed argument, which the scene stand-in sets):
    // unlike runtime listeners a clone keeps them, aimed at its own copy of their target, and they run first.
    public abstract partial class UnityEventBase
    {
        readonly List<(Delegate call, object argument)> m_persistent = new List<(Delegate, object)>();
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) => m_persistent.Add((call, argument));
        internal void InvokePersistent() { foreach (var p in m_persistent.ToArray()) p.call.DynamicInvoke(p.argument); }

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (call, argument) in m_persistent)
            {
                object target = call.Target is Object o && map.TryGetValue(o, out Object m) ? m : call.Target;
                copy.m_persistent.Add((Delegate.CreateDelegate(call.GetType(), target, call.Method), argument));
            }
            return copy;
        }

        readonly List<Delegate> m_calls = new List<Delegate>();
        internal void Add(Delegate call) { if (call != null) m_calls.Add(call); }
        internal void Remove(Delegate call) => m_calls.RemoveAll(x => x.Equals(call));
        internal Delegate[] Calls => m_calls.ToArray();
        public void RemoveAllListeners() => m_calls.Clear();
    }

    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { InvokePersistent(); foreach (Delegate d in Calls) ((UnityAction)d)(); }
    }

    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        /// <summary>
        /// Persistent listeners added to this event never run here, because this Invoke walks only
        /// the runtime listeners; Unity's UnityEvent&lt;T0&gt;.Invoke runs persistent calls as
        /// well.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (Delegate d in Calls) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public partial class EventSystem : UIBehaviour { }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    public partial class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub, while Unity's BaseEventData keeps it
        /// so the data can reach the current input module and the selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public partial class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public partial class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public partial class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public partial class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}
