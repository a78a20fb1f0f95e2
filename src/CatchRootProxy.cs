/*
 * Drives the claw machine. Held left or right input slides the machine sideways. A drop click
 * lowers the arm and stretches the line until the trigger reports a catch or a miss; the arm then
 * rises and the machine glides back to the centre. Input arrives as Send messages that are
 * registered in OnOpen and dropped in OnClose, and OnUpdate must be called every frame to advance
 * the motion. isCatch latches at the drop and blocks input until ResetData clears it on the next
 * open; catchState drives the vertical phase and catchMoveState the horizontal one.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 捕捉器械的控制
/// 机械爪的拉出拉进 
/// 竖直方向的摆动控制
/// </summary>
public class CatchRootProxy : MonoBehaviour
{
    private RectTransform catchLineRT;
    private RectTransform catchArmRT;
    private RectTransform machineRT;
    private RectTransform armUpRT;
    private RectTransform armTopRT;
    private RectTransform eggRT;
    private Animator catchAnimator;
    /// <summary>
    /// Rest height of the arm; the upward phase stops here and clamps to it.
    /// </summary>
    private Vector2 armUpPos = new Vector2(0, 77);
    private Vector2 armDownPos = new Vector2(0, -272);
    private Vector2 machinePos = new Vector2(0, 78.9f);
    private Tweener moveTweener;
    private CatchState catchState;
    private CatchMoveState catchMoveState;
    private bool isCatch;
    /// <summary>
    /// Units per second for the machine's slide, the arm's travel and the return tween, so at 60
    /// frames a second each step moves about 2 units.
    /// </summary>
    private const float MOVE_SPEED = 120;

    /// <summary>
    /// Horizontal limit on each side of the centre; the machine is kept within -181..181.
    /// </summary>
    private const float MAX_MACHINE_X = 181;

    public void Init()
    {
        catchAnimator = Util.GetChildControl<Animator>(gameObject, "Machine/arm");
        machineRT = Util.GetChildControl<RectTransform>(gameObject, "Machine");
        catchLineRT = Util.GetChildControl<RectTransform>(gameObject, "Machine/catchLine");
        catchArmRT = Util.GetChildControl<RectTransform>(gameObject, "Machine/arm");
        armUpRT = Util.GetChildControl<RectTransform>(gameObject, "Machine/armUp");
        armTopRT = Util.GetChildControl<RectTransform>(gameObject, "Machine/arm/topArm");

    }
    /// <summary>
    /// Horizontal movement is applied before the vertical phase within a frame.
    /// </summary>
    public void OnUpdate()
    {
        UpdateMove();
        UpdateCatch();
    }
    /// <summary>
    /// Resets first, so each open starts with the machine at (0, 78.9), the arm raised and no egg
    /// held, before the input handlers are registered.
    /// </summary>
    public void OnOpen()
    {
        ResetData();
        Send.RegisterMsg(SendType.CatchFail, OnCatchFail);
        Send.RegisterMsg(SendType.CatchSuccess, OnCatchSuccess);
        Send.RegisterMsg(SendType.CatchDownClick, OnCatchDownClick);
        Send.RegisterMsg(SendType.CatchRightDown, OnCatchRightDown);
        Send.RegisterMsg(SendType.CatchRightUp, OnCatchRightUp);
        Send.RegisterMsg(SendType.CatchLeftDown, OnCatchLeftDown);
        Send.RegisterMsg(SendType.CatchLeftUp, OnCatchLeftUp);
    }
    public void OnClose()
    {
        Send.UnregisterMsg(SendType.CatchFail, OnCatchFail);
        Send.UnregisterMsg(SendType.CatchSuccess, OnCatchSuccess);
        Send.UnregisterMsg(SendType.CatchDownClick, OnCatchDownClick);
        Send.UnregisterMsg(SendType.CatchRightDown, OnCatchRightDown);
        Send.UnregisterMsg(SendType.CatchRightUp, OnCatchRightUp);
        Send.UnregisterMsg(SendType.CatchLeftDown, OnCatchLeftDown);
        Send.UnregisterMsg(SendType.CatchLeftUp, OnCatchLeftUp);
    }
    /// <summary>
    /// Releasing a direction stops the slide only if that direction is the active one, so releasing
    /// left while right is held leaves the slide running.
    /// </summary>
    void OnCatchRightUp(object[] _objs)
    {
        if (isCatch) return;
        if (catchMoveState == CatchMoveState.Right)
        {
            catchMoveState = CatchMoveState.None;
            catchAnimator.SetTrigger("RightOver");
        }
    }
    void OnCatchLeftUp(object[] _objs)
    {
        if (isCatch) return;
        if (catchMoveState == CatchMoveState.Left)
        {
            catchMoveState = CatchMoveState.None;
            catchAnimator.SetTrigger("LeftOver");
        }
    }
    /// <summary>
    /// Pressing a direction switches the slide at once and fires the start animation only when the
    /// direction changes, so repeated presses do not retrigger it.
    /// </summary>
    void OnCatchLeftDown(object[] _objs)
    {
        if (isCatch) return;
        if (catchMoveState != CatchMoveState.Left)
        {
            catchMoveState = CatchMoveState.Left;
            catchAnimator.SetTrigger("LeftBegin");
        }
    }
    void OnCatchRightDown(object[] _objs)
    {
        if (isCatch) return;
        if (catchMoveState != CatchMoveState.Right)
        {
            catchMoveState = CatchMoveState.Right;
            catchAnimator.SetTrigger("RightBegin");
        }
    }

    /// <summary>
    /// Latches isCatch, which freezes horizontal movement and ignores further drops until the next
    /// reset.
    /// </summary>
    private void OnCatchDownClick(object[] _objs)
    {
        if (isCatch) return;
        catchAnimator.SetTrigger("Idle");
        catchState = CatchState.Down;
        isCatch = true;
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    private void ResetData()
    {
        eggRT = null;
        isCatch = false;
        // Stops any return glide still running from the previous round before the machine is put
        // back.
        moveTweener.Kill();
        machineRT.anchoredPosition = machinePos;
        catchState = CatchState.None;
        catchMoveState = CatchMoveState.None;
        catchArmRT.anchoredPosition = armUpPos;
        catchAnimator.SetBool("IsCatch", false);
    }

    /// <summary>
    /// A miss sends the arm back up with no egg attached, so CatchComplete later returns without
    /// announcing anything.
    /// </summary>
    private void OnCatchFail(object[] _objs)
    {
        catchState = CatchState.Up;
    }

    /// <summary>
    /// Holds the arm in place (state None) while the grab animation plays; the rise begins in
    /// CoDelay.
    /// </summary>
    private void OnCatchSuccess(object[] _objs)
    {
        catchAnimator.SetBool("IsCatch", true);
        catchState = CatchState.None;
        // The first element of the payload is expected to be the egg GameObject sent by
        // CatchProxy.
        var eggGO = (GameObject) _objs[0];
        StartCoroutine(CoDelay(eggGO));
    }

    IEnumerator CoDelay(GameObject eggGO)
    {
        // After half a second the arm rises with the egg attached. Freezing the egg's Y position
        // in its physics body leaves its vertical motion to UpdateCatch, which moves it by the
        // same step as the arm.
        yield return new WaitForSeconds(0.5f);
        catchState = CatchState.Up;
        eggRT = eggGO.GetComponent<RectTransform>();
        eggRT.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
    }


    /// <summary>
    /// 移动的更新
    /// </summary>
    private  void UpdateMove()
    {
        if (isCatch)
        {
            return;
        }
        // Each frame moves the machine by MOVE_SPEED × smoothDeltaTime. Once the machine reaches
        // or passes the limit it is snapped onto it and stops moving that way; for example, a
        // 2-unit step from -180.5 gives -182.5, which the next frame clamps to -181.
        if (catchMoveState == CatchMoveState.Left)
        {
            if (machineRT.anchoredPosition.x <= -MAX_MACHINE_X)
            {
                machineRT.anchoredPosition = new Vector2(-MAX_MACHINE_X, machineRT.anchoredPosition.y);
                return;
            }
            Vector2 deltaPos = new Vector2(Time.smoothDeltaTime * MOVE_SPEED, 0);
            machineRT.anchoredPosition -= deltaPos;

        }
        else if (catchMoveState == CatchMoveState.Right)
        {
            if (machineRT.anchoredPosition.x >= MAX_MACHINE_X)
            {
                machineRT.anchoredPosition = new Vector2(MAX_MACHINE_X, machineRT.anchoredPosition.y);
                return;
            }
            Vector2 deltaPos = new Vector2(Time.smoothDeltaTime * MOVE_SPEED, 0);
            machineRT.anchoredPosition += deltaPos;
        }
    }
    void UpdateCatch()
    {
        // Descent has no floor here: the arm keeps going down, and the line grows by the same
        // amount so it stays attached, until a catch or miss message changes the state.
        if (catchState == CatchState.Down)
        {
            Vector2 deltaPos = new Vector2(0, Time.smoothDeltaTime * MOVE_SPEED);
            catchArmRT.anchoredPosition -= deltaPos;
            catchLineRT.sizeDelta += deltaPos;
        }
        else if (catchState == CatchState.Up)
        {
            if (catchArmRT.anchoredPosition.y >= armUpPos.y)
            {
                // For example, a step ending at 78.2 leaves the arm 1.2 past 77, so the line
                // regains 1.2 and the arm is snapped back to 77.
                catchState = CatchState.None;
                // The line gets back what the last step took past the rest height.
                catchLineRT.sizeDelta += new Vector2(0, catchArmRT.anchoredPosition.y - armUpPos.y);
                catchArmRT.anchoredPosition = new Vector2(catchArmRT.anchoredPosition.x, armUpPos.y);
                // The horizontal return starts only once the arm is back at rest.
                CheckPos();
                return;
            }

            Vector2 deltaPos = new Vector2(0, Time.smoothDeltaTime * MOVE_SPEED);
            catchArmRT.anchoredPosition += deltaPos;
            // The line shrinks by exactly what the arm rises, mirroring the downward phase.
            catchLineRT.sizeDelta -= deltaPos;
            //把egg一起进行拉进
            if (eggRT != null)
            {
                eggRT.anchoredPosition += deltaPos;
            }
        }
    }

    void CheckPos()
    {
        // The glide lasts |x| / 120 seconds with a linear ease, so it matches the manual slide
        // speed; from x = 181 it takes about 1.51 seconds.
        if (machineRT.anchoredPosition.x != 0)
        {
            var duration = Mathf.Abs(machineRT.anchoredPosition.x) / MOVE_SPEED;
            moveTweener = machineRT.DOAnchorPosX(0, duration).OnComplete(CatchComplete).SetEase(Ease.Linear);
        }
        else
        {
            CatchComplete();

        }
    }
    /// <summary>
    /// Only a round that carried an egg announces CatchComplete and clears the animator's IsCatch
    /// flag; a missed round ends silently.
    /// </summary>
    private void CatchComplete()
    {
        if (eggRT == null) return;
        Send.SendMsg(SendType.CatchComplete);
        catchAnimator.SetBool("IsCatch", false);
    }
}
