// Stand-in for the Unity player: boots the scene stand-in, runs the frame loop and carries a player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GamePlayer
{
    public const float FRAME_TIME = 1f / 30f;

    /// <summary>
    /// Builds the scene stand-in and runs its first frame, as the Unity player does on launch.
    /// </summary>
    public GamePlayer(string prefsFile, int width, int height, int seed)
    {
        Engine.Reset();
        Engine.SetScreen(width, height);
        PlayerPrefs.UseFile(prefsFile);
        UnityEngine.Random.InitState(seed);
        Scene.Build();
        Engine.Step(FRAME_TIME);
    }

    public void Wait(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / FRAME_TIME);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.Step(FRAME_TIME);
        }
    }

    /// <summary>
    /// Clicks the active, enabled and interactable Button at path; false if there is none.
    /// </summary>
    public bool Click(string path)
    {
        GameObject go = FindActive(path);
        Button button = go == null ? null : go.GetComponents<Button>().FirstOrDefault();
        if (button == null || !button.enabled || !button.interactable)
        {
            return false;
        }
        button.onClick.Invoke();
        Engine.Step(FRAME_TIME);
        return true;
    }

    /// <summary>
    /// Sends a pointer event of type kind to the EventTrigger at path, at a screen point given as
    /// "X Y" or as the name of a 3-D object whose screen point is used.
    /// </summary>
    public bool Pointer(EventTriggerType kind, string path, string point)
    {
        GameObject go = FindActive(path);
        EventTrigger trigger = go == null ? null : go.GetComponents<EventTrigger>().FirstOrDefault();
        Vector2? pos = ParsePoint(point);
        if (trigger == null || pos == null)
        {
            return false;
        }
        var data = new PointerEventData(null) { position = pos.Value };
        foreach (var entry in trigger.triggers.Where(x => x.eventID == kind).ToList())
        {
            entry.callback.Invoke(data);
        }
        Engine.Step(FRAME_TIME);
        return true;
    }

    bool paused;

    public void Pause()
    {
        paused = true;
        Engine.ApplicationPause(true);
        Engine.ApplicationFocus(false);
        Engine.Step(FRAME_TIME);
    }

    public void Resume()
    {
        paused = false;
        Engine.ApplicationPause(false);
        Engine.ApplicationFocus(true);
        Engine.Step(FRAME_TIME);
    }

    /// <summary>
    /// A phone sends the app to the background before it ends it.
    /// </summary>
    public void Quit()
    {
        if (!paused)
        {
            Pause();
        }
        Engine.ApplicationQuit();
    }

    /// <summary>
    /// What a player would see: each active UI object with its text, each active button and whether
    /// it can be clicked, and the screen point of each 3-D object with a collider.
    /// </summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        var seen = new Dictionary<string, int>();
        foreach (var root in Engine.SceneRoots())
        {
            Print(root.transform, ChildName(root.transform, seen), sb);
        }
        return sb.ToString();
    }

    void Print(Transform tr, string path, StringBuilder sb)
    {
        if (!tr.gameObject.activeSelf)
        {
            return;
        }
        string text = TextOf(tr.gameObject);
        Button button = tr.gameObject.GetComponents<Button>().FirstOrDefault();
        BoxCollider box = tr.gameObject.GetComponents<BoxCollider>().FirstOrDefault();
        if (button != null)
        {
            bool can = button.enabled && button.interactable;
            sb.AppendLine(path + " [button" + (can ? "" : ", disabled") + "]" + (text != null ? " \"" + text + "\"" : ""));
        }
        else if (text != null)
        {
            sb.AppendLine(path + " \"" + text + "\"");
        }
        if (box != null && box.enabled && Camera.main != null)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(tr.position);
            sb.AppendLine(path + " @ " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
        }
        var seen = new Dictionary<string, int>();
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform child = tr.GetChild(i);
            Print(child, path + "/" + ChildName(child, seen), sb);
        }
    }

    static string ChildName(Transform child, Dictionary<string, int> seen)
    {
        seen.TryGetValue(child.name, out int n);
        seen[child.name] = n + 1;
        return n == 0 ? child.name : child.name + "[" + n + "]";
    }

    static string TextOf(GameObject go)
    {
        Text text = go.GetComponents<Text>().FirstOrDefault();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            return text.text;
        }
        TextMeshPro tmp = go.GetComponents<TextMeshPro>().FirstOrDefault();
        if (tmp != null && !string.IsNullOrEmpty(tmp.text))
        {
            return tmp.text;
        }
        return null;
    }

    /// <summary>
    /// Finds the active object at a path as Screen prints it, without making missing children.
    /// </summary>
    public static GameObject FindActive(string path)
    {
        List<Transform> level = Engine.SceneRoots().Select(x => x.transform).ToList();
        Transform cur = null;
        foreach (string part in path.Split('/'))
        {
            var seen = new Dictionary<string, int>();
            cur = level.FirstOrDefault(x => ChildName(x, seen) == part && x.gameObject.activeSelf);
            if (cur == null)
            {
                return null;
            }
            level = Enumerable.Range(0, cur.childCount).Select(cur.GetChild).ToList();
        }
        return cur.gameObject;
    }

    static Vector2? ParsePoint(string point)
    {
        string[] xy = point.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            return new Vector2(x, y);
        }
        GameObject target = FindActive(point.Trim()) ?? FindByName(point.Trim());
        if (target == null || Camera.main == null)
        {
            return null;
        }
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        return new Vector2(p.x, p.y);
    }

    static GameObject FindByName(string name)
    {
        var stack = new Stack<Transform>(Engine.SceneRoots().Select(x => x.transform));
        while (stack.Count > 0)
        {
            Transform tr = stack.Pop();
            if (tr.name == name && tr.gameObject.activeInHierarchy)
            {
                return tr.gameObject;
            }
            for (int i = 0; i < tr.childCount; i++)
            {
                stack.Push(tr.GetChild(i));
            }
        }
        return null;
    }
}
