using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes on a hidden persistent runner, which also delivers the
/// messages sent from other threads each frame.
/// </summary>
public class CoDelegator : MonoBehaviour
{
    private static CoDelegator m_runner;

    public static UnityEngine.Coroutine Coroutine(IEnumerator routine)
    {
        CheckRunner();
        return m_runner.StartCoroutine(routine);
    }

    /// <summary>
    /// Creates the runner if there is none (a destroyed one compares equal to null).
    /// </summary>
    internal static void CheckRunner()
    {
        if (m_runner == null)
        {
            GameObject go = new GameObject("CoDelegator");
            go.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(go);
            m_runner = go.AddComponent<CoDelegator>();
        }
    }

    void Update()
    {
        Send.SendQueuedMsg();
    }
}
