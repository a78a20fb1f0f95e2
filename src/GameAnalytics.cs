using UnityEngine;

/// <summary>
/// Analytics events. The analytics service is not in the project, so each event is printed.
/// </summary>
public class GameAnalytics : Singleton<GameAnalytics>
{
    public void Log_Event(string eventName)
    {
        Debug.Log("[Analytics] " + eventName);
    }

    public void Log_Event(string eventName, int value, string des)
    {
        Debug.Log(string.Format("[Analytics] {0} {1} {2}", eventName, value, des));
    }

    public void Log_AD_Event(string eventName, int level)
    {
        Debug.Log(string.Format("[Analytics] {0} level {1}", eventName, level));
    }
}
