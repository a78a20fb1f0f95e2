/*
 * Shows or hides one tutorial hint in the UI for its TeachType. Awake finds and hides the "hand"
 * child; each enable refreshes once and subscribes to TeachComplete and RefreshTeach, and disable
 * unsubscribes. Refresh looks up the step lazily, copies its state into inspector fields and
 * toggles the hand and extenGoList by IsCanShow.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 教学代理
/// </summary>
public class TeachProxy : MonoBehaviour
{
    [SerializeField]
    private bool complete;
    [SerializeField]
    private bool lastComplete;

    private GameObject animaGO;

    /// <summary>
    /// 教学
    /// </summary>
    private TeachInfo teachInfo;

    /// <summary>
    /// 是否需要同时显示
    /// </summary>
    public List<GameObject> extenGoList = new List<GameObject>();

    public TeachType teachType;

    private void Awake()
    {
        // A child named "hand" with a RectTransform must exist; Awake runs before the first
        // OnEnable, so Refresh can use animaGO.
        animaGO = Util.GetChildControl<RectTransform>(gameObject, "hand").gameObject;
        animaGO.SetActive(false);
    }

    private void OnEnable()
    {
        // Refreshes immediately, so the hint is right even if messages were sent while the object
        // was disabled.
        Refresh();
        Send.RegisterMsg(SendType.TeachComplete, OnTeachComplete);
        Send.RegisterMsg(SendType.RefreshTeach, OnRefreshTeach);
    }

    private void OnDisable()
    {
        Send.UnregisterMsg(SendType.TeachComplete, OnTeachComplete);
        Send.UnregisterMsg(SendType.RefreshTeach, OnRefreshTeach);
    }

    private void OnRefreshTeach(object[] _objs)
    {
        Refresh();
    }

    private void OnTeachComplete(object[] _objs)
    {
        Refresh();
    }

    private void Refresh()
    {
        // The lookup is retried on each Refresh until TeachMgr has a step for this type.
        if (teachInfo == null)
        {
            teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(teachType);
        }

        if (teachInfo == null)
        {
            Debug.LogError(string.Format("TeachInfo is null {0}", teachType));
            return;
        }

        // These serialized fields only mirror the state for the inspector; nothing here reads them
        // back.
        complete = teachInfo.IsComplete();
        lastComplete = teachInfo.IsLastComplete();
        // IsCanShow may complete the previous step, and that completion sends TeachComplete, which
        // calls Refresh on every enabled proxy.
        Util.SetActiveExten(animaGO, teachInfo.IsCanShow());
        OnSetState(teachInfo.IsCanShow());
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="show"></param>
    private void OnSetState(bool show)
    {
        foreach(GameObject go in extenGoList)
        {
            Util.SetActiveExten(go, show);
        }
    }
}
