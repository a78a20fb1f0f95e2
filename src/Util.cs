/*
 * Helpers for Unity objects: find a component by child path, set a GameObject active only when its
 * state differs, get or add a component, and keep EventTrigger callbacks in one entry per event
 * type, which AddListener and RemoveListener both find through GetEntry.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Helpers for finding children, components and trigger listeners.
/// </summary>
public static class Util
{
    /// <summary>
    /// The component T on the child at path (slash-separated) under root.
    /// </summary>
    public static T GetChildControl<T>(GameObject root, string path) where T : Component
    {
        // If Find cannot resolve the path it returns null, and GetComponent on that null then
        // throws.
        return root.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// SetActive only when the state changes.
    /// </summary>
    public static void SetActiveExten(this GameObject go, bool active)
    {
        // A null go is skipped; activeSelf is the object's own flag, so an inactive parent does
        // not block the call.
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// The component T on go, added only if absent.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    public static T AddMissingComponent<T>(this Component comp) where T : Component
    {
        return comp.gameObject.AddMissingComponent<T>();
    }

    public static void AddListener(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> cb)
    {
        // Reusing an existing entry keeps all callbacks for one event type together.
        EventTrigger.Entry entry = GetEntry(trigger, type);
        if (entry == null)
        {
            entry = new EventTrigger.Entry();
            entry.eventID = type;
            trigger.triggers.Add(entry);
        }
        entry.callback.AddListener(cb);
    }

    public static void RemoveListener(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> cb)
    {
        EventTrigger.Entry entry = GetEntry(trigger, type);
        if (entry != null)
        {
            entry.callback.RemoveListener(cb);
        }
    }

    static EventTrigger.Entry GetEntry(EventTrigger trigger, EventTriggerType type)
    {
        foreach (EventTrigger.Entry entry in trigger.triggers)
        {
            if (entry.eventID == type)
            {
                return entry;
            }
        }
        return null;
    }

    public static void SetRectPosY(RectTransform rt, float y)
    {
        // anchoredPosition returns a copy, so the changed vector must be assigned back.
        Vector2 pos = rt.anchoredPosition;
        pos.y = y;
        rt.anchoredPosition = pos;
    }
}
