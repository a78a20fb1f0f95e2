/*
 * Drives a panel of four accessory buttons: Init wraps the child objects btnQueue, btnRefit,
 * btnWorld and btnSpin in accessory proxies, OnOpen subscribes to game messages and OnClose
 * removes the same subscriptions. Each message fans out to every accessory's Refresh or
 * RefreshTip, or only to the accessories of one type. Boost-root moves slide the spin button up or
 * down with a tween.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AccessoryPanelProxy : MonoBehaviour
{
    /// <summary>
    /// Holds one proxy per button in the order Init adds them; the refresh methods walk this list,
    /// so a button not added here never updates.
    /// </summary>
    private List<AccessoryButtonProxy> accessoryList = new List<AccessoryButtonProxy>();
    private RectTransform spinRT;
    /// <summary>
    /// Anchored Y values of the spin button: boostUpPos is its starting position and the target
    /// when the boost root moves up, boostDownPos the target when it moves down.
    /// </summary>
    float boostUpPos = 1152;
    float boostDownPos = 931;
    /// <summary>
    /// The current slide tween of the spin button, kept so that a new move can stop the previous
    /// one.
    /// </summary>
    private Tweener spinTW;
    /// <summary>
    /// Must run before OnOpen, since MoveSpinPos reads spinRT and the handlers walk accessoryList;
    /// calling it twice would add a second set of proxies.
    /// </summary>
    public void Init()
    {
        GameObject queue = Util.GetChildControl<RectTransform>(gameObject, "btnQueue").gameObject;
        GameObject refit = Util.GetChildControl<RectTransform>(gameObject, "btnRefit").gameObject;
        GameObject world = Util.GetChildControl<RectTransform>(gameObject, "btnWorld").gameObject;
        spinRT = Util.GetChildControl<RectTransform>(gameObject, "btnSpin");
        spinRT.anchoredPosition = new Vector2(spinRT.anchoredPosition.x, boostUpPos);


        accessoryList.Add(new AccessoryQueue(queue, AccessoryType.Queue));
        accessoryList.Add(new AccessoryRefit(refit, AccessoryType.Refit));
        accessoryList.Add(new AccessoryWorld(world, AccessoryType.Wolrd));
        accessoryList.Add(new AccessorySpin(spinRT.gameObject, AccessoryType.Spin));
    }


    /// <summary>
    /// Each message registered here has a matching UnregisterMsg in OnClose, so keep both lists in
    /// step when adding a message.
    /// </summary>
    public void OnOpen()
    {
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.RefreshTeach, OnRefreshTeach);
        Send.RegisterMsg(SendType.TeachComplete, OnTeachComplete);
        Send.RegisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.RegisterMsg(SendType.QueueInfoChange, OnQueueInfoChange);
        Send.RegisterMsg(SendType.RefitUIInfoChange, OnRefitInfoChange);
    }
    public void OnClose()
    {
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.RefreshTeach, OnRefreshTeach);
        Send.UnregisterMsg(SendType.TeachComplete, OnTeachComplete);
        Send.UnregisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.UnregisterMsg(SendType.QueueInfoChange, OnQueueInfoChange);
        Send.UnregisterMsg(SendType.RefitUIInfoChange, OnRefitInfoChange);

    }
    /// <summary>
    /// Kills any running tween first so two tweens never drive the same Y at once; for example
    /// isDown true slides from the current Y to 931 over 0.25 seconds.
    /// </summary>
    void MoveSpinPos(bool isDown)
    {
        if (spinTW != null)
        {
            spinTW.Kill();
        }
        float time = 0.25f;
        float targetY = isDown ? boostDownPos : boostUpPos;
        spinTW = spinRT.DOAnchorPosY(targetY, time);
    }

    void OnMoveBoostRoot(object[] _objs)
    {
        // The message's first argument must be a bool; any other type makes this cast throw.
        MoveSpinPos((bool)_objs[0]);

    }
    void OnRefreshTeach(object[] _objs)
    {
        Refresh();
    }
    void OnTeachComplete(object[] _objs)
    {
        Refresh();
    }

    void OnGoldChange(object[] _objs)
    {
        RefreshTip();
    }
    void OnGradeChange(object[] _objs)
    {
        // A grade change needs both a full refresh and a tip refresh, unlike gold and world
        // changes, which only update tips.
        Refresh();
        RefreshTip();
    }
    void OnWorldChange(object[] _objs)
    {
        RefreshTip();
    }
    private void OnQueueInfoChange(object[] _objs)
    {
        RefreshType(AccessoryType.Queue);
    }
    private void OnRefitInfoChange(object[] _objs)
    {
        RefreshType(AccessoryType.Refit);
    }

    void Refresh()
    {

        foreach (var acc in accessoryList)
        {
            acc.Refresh(true);

        }

    }
    void RefreshTip()
    {

        foreach (var acc in accessoryList)
        {
         
            acc.RefreshTip();
        }

    }
    /// <summary>
    /// Filters by CurAccessoryType and calls only RefreshTip, so a queue or refit info change
    /// updates just that button's tip, not its full Refresh.
    /// </summary>
    void RefreshType(AccessoryType type)
    {
        var list = accessoryList.Where(x => x.CurAccessoryType == type);

        foreach (var item in list)
        {

            item.RefreshTip();
        }

    }
}
