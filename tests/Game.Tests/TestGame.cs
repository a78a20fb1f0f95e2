using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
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
    /// The active object at a path under the open window of that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        return GamePlayer.FindActive(path);
    }
}
