using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Message hub: handlers are called at once, in registration order. Sends from another thread
/// are queued and delivered on the main thread by CoDelegator's runner.
/// </summary>
public static class Send
{
    private static Dictionary<SendType, BroadcastCallBack> m_msgMap = new Dictionary<SendType, BroadcastCallBack>();
    private static List<KeyValuePair<SendType, object[]>> m_queue = new List<KeyValuePair<SendType, object[]>>();
    // The thread that first uses Send is taken as the main thread.
    private static int m_mainThreadID;

    static Send()
    {
        m_mainThreadID = Thread.CurrentThread.ManagedThreadId;
    }

    static bool IsMainThread()
    {
        return Thread.CurrentThread.ManagedThreadId == m_mainThreadID;
    }

    public static void RegisterMsg(SendType type, BroadcastCallBack cb)
    {
        BroadcastCallBack old;
        m_msgMap.TryGetValue(type, out old);
        m_msgMap[type] = old + cb;
        // The runner must exist before any off-thread send needs draining.
        if (IsMainThread())
        {
            CoDelegator.CheckRunner();
        }
    }

    public static void UnregisterMsg(SendType type, BroadcastCallBack cb)
    {
        BroadcastCallBack old;
        if (!m_msgMap.TryGetValue(type, out old))
        {
            return;
        }
        // Delegate removal matches on target and method.
        BroadcastCallBack rest = old - cb;
        if (rest == null)
        {
            m_msgMap.Remove(type);
        }
        else
        {
            m_msgMap[type] = rest;
        }
    }

    /// <summary>
    /// An explicit object[] is passed on as the argument array itself. Type 0 sends nothing.
    /// </summary>
    public static void SendMsg(SendType type, params object[] args)
    {
        if (type == 0)
        {
            return;
        }
        if (!IsMainThread())
        {
            lock (m_queue)
            {
                m_queue.Add(new KeyValuePair<SendType, object[]>(type, args));
            }
            return;
        }
        BroadcastCallBack cb;
        if (!m_msgMap.TryGetValue(type, out cb))
        {
            return;
        }
        // The delegate is immutable, so handlers registered or removed during delivery do not
        // change this send.
        foreach (BroadcastCallBack handler in cb.GetInvocationList())
        {
            try
            {
                handler(args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Delivers the sends queued from other threads; called on the main thread each frame.
    /// </summary>
    internal static void SendQueuedMsg()
    {
        List<KeyValuePair<SendType, object[]>> queued;
        lock (m_queue)
        {
            if (m_queue.Count == 0)
            {
                return;
            }
            queued = new List<KeyValuePair<SendType, object[]>>(m_queue);
            m_queue.Clear();
        }
        foreach (KeyValuePair<SendType, object[]> msg in queued)
        {
            SendMsg(msg.Key, msg.Value);
        }
    }
}
