using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the player does (scene stand-in, frame loop, prefs in memory) after wiping the
/// statics a previous boot in this process left: singletons, window instances and message handlers.
/// </summary>
public static class TestGame
{
    public static GamePlayer Boot(string prefsFile = null)
    {
        foreach (Type type in typeof(GameMgr).Assembly.GetTypes())
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && !t.ContainsGenericParameters)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                                 .Where(f => f.FieldType == t.GetGenericArguments()[0]))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }
        ((IDictionary)Static(typeof(Send), "m_msgMap")).Clear();
        typeof(Send).GetField("m_mainThreadID", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, Thread.CurrentThread.ManagedThreadId);
        return new GamePlayer(prefsFile, 1080, 1920, 1);
    }

    static object Static(Type type, string name)
    {
        return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    /// <summary>
    /// A prefs file holding progress saved by an earlier run: key, value, key, value...
    /// (an int, float or string value, as LocalSave keeps it).
    /// </summary>
    public static string Saved(params object[] pairs)
    {
        string file = Path.GetTempFileName();
        PlayerPrefs.UseFile(file);
        for (int i = 0; i < pairs.Length; i += 2)
        {
            string key = (string)pairs[i];
            if (pairs[i + 1] is int n) PlayerPrefs.SetInt(key, n);
            else if (pairs[i + 1] is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)pairs[i + 1]);
        }
        PlayerPrefs.Save();
        return file;
    }

    /// <summary>
    /// The active object at a path as the player's screen prints it.
    /// </summary>
    public static GameObject Find(string path)
    {
        return GamePlayer.FindActive(path);
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// A tap on the play area at a screen point ("X Y" or a 3-D object's name).
    /// </summary>
    public static void Tap(GamePlayer game, string point)
    {
        game.Pointer(EventTriggerType.PointerDown, "UIRoot/MainWindow/Root/imgCtrl", point);
        game.Pointer(EventTriggerType.PointerUp, "UIRoot/MainWindow/Root/imgCtrl", point);
    }
}
