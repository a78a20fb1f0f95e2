/*
 * Holds the logical state of one sword in one world and moves it with DOTween tweens on a bare
 * GameObject that views copy their position from. SwordMgr binds it to a stage with SetData.
 * MoveToSell then either sends it straight to TryMove or queues it through SwordMgr, which assigns
 * a park id first. CompleteMove either clears it or marks it WaitSell, and Sell later tweens it to
 * a customer. ClearData resets every field to the None state, which lets SwordMgr reuse the object
 * for a new sword.
 */
using DG.Tweening;
using UnityEngine;

public class SwordInfo
{
    public string SaveKey { get; private set; } = "";
    public Transform SwordParent { get; private set; }
    /// <summary>
    /// Park slot taken from SwordMgr's free pool; -1 means none assigned, and SwordMgr returns the
    /// id to the pool when the sword is sold to a customer.
    /// </summary>
    public int waitParkID { get; set; } = -1;
    public IStageInfo CurStageInfo { get; private set; }
    public CustomerInfo CurCustomerInfo { get; private set; }
    public int SwordIndex { get; private set; }
    public SwordState CurSwordState { get; private set; }

    /// <summary>
    /// Kept so SetData and StopTW can stop a running move before new motion starts.
    /// </summary>
    private Tweener moveTW;
    private Tweener rotateTW;

    /// <summary>
    /// Created once in the constructor and kept across ClearData and SetData reuse; its transform
    /// is the position SwordItemView and SwordSellItemView follow.
    /// </summary>
    private GameObject swordInfoGO;

    public GameObject SwordInfoGO
    {
        get
        {
            return swordInfoGO;
        }
    }

    /// <summary>
    /// -1 means no skin, and GetEarn then leaves the skin multiplier at 1.
    /// </summary>
    public int SkinIndex { get; set; } = -1;
    private readonly int m_worldID;
    public int WorldID
    {
        get
        {
            return m_worldID;
        }
    }

    //判断是否是卖剑
    public bool IsSellSword { get; private set; }
    /// <summary>
    /// Set only when the Sell tween reaches the customer position.
    /// </summary>
    public bool IsCompleteMove = false;
    /// <summary>
    /// Set when Sell finishes with no hand transform; both views deactivate themselves while it is
    /// true.
    /// </summary>
    public bool IsHide = false;
    /// <summary>
    /// Target pose pairs for Sell: index 0 picks the R pair, and any other index picks the L pair.
    /// </summary>
    private Vector3 customerPosR = new Vector3(-27.15193f, 2.848784f, 14.37326f);
    private Vector3 customerAngleR = new Vector3(-10.442f, -72.739f, 153.863f);
    private Vector3 customerPosL = new Vector3(-29.007f, 3.746647f, 11.41381f);
    private Vector3 customerAngleL = new Vector3(-45.073f, 285.575f, -149.383f);
    public SwordInfo(int _worldID)
    {
        m_worldID = _worldID;
        swordInfoGO = new GameObject("SwordInfoGO");
    }


    /// <summary>
    /// The stage and key are stored even for a null stage, but then the early return leaves tweens,
    /// state and parent untouched. Otherwise it kills leftover tweens from an earlier use and
    /// re-parents under SwordInfoRoot, since Sell may have attached the object to a hand.
    /// </summary>
    public void SetData(IStageInfo _stageInfo, string _saveKey)
    {
        CurStageInfo = _stageInfo;
        SaveKey = _saveKey;
        if (CurStageInfo == null)
            return;
        if (moveTW != null)
        {
            moveTW.Kill();
        }
        if (rotateTW != null)
        {
            rotateTW.Kill();
        }
        IsSellSword = false;
        SkinIndex = CurStageInfo.SkinIndex;
        SwordIndex = CurStageInfo.SwordIndex;
        swordInfoGO.transform.SetParent(Singleton<SwordMgr>.Instance.SwordInfoRoot);
        swordInfoGO.SetActive(true);
        CurSwordState = SwordState.Show;
    }

    /// <summary>
    /// The clear message is sent only for the current world, and before the reset, so handlers
    /// still see the old SaveKey. Ending in None with a null stage is what CreateSword looks for
    /// when reusing.
    /// </summary>
    public void ClearData()
    {
        if (WorldID == Singleton<WorldMgr>.Instance.CurWorldID)
        {
            Send.SendMsg(SendType.ClearSwordInfo, this);
        }
        SaveKey = "";
        waitParkID = -1;
        SkinIndex = -1;
        CurStageInfo = null;
        SwordParent = null;
        CurCustomerInfo = null;
        IsCompleteMove = false;
        IsHide = false;
        IsSellSword = false;
        swordInfoGO.transform.SetParent(Singleton<SwordMgr>.Instance.SwordInfoRoot);
        swordInfoGO.SetActive(false);
        CurSwordState = SwordState.None;

    }


    public void SetSwordParent(Transform parent)
    {
        SwordParent = parent;
        Send.SendMsg(SendType.SwordInfoChange);

    }

    /// <summary>
    /// Ignored until SetSwordParent has given the sword a parent. Dropping the stage and parent
    /// means later lookups by stage in SwordMgr no longer find this sword.
    /// </summary>
    public void MoveToSell(bool sell)
    {
        if (SwordParent == null)
        {
            return;
        }
        else
        {
            IsSellSword = sell;
            CurSwordState = SwordState.MoveToSell;
            CurStageInfo = null;
            SwordParent = null;
            // A sold sword moves at once; an unsold one waits until SwordMgr assigns waitParkID,
            // and SwordMgr then calls TryMove itself.
            if (sell)
            {

                TryMove();
            }
            else
            {
                Send.SendMsg(SendType.AddWaitSellSowrd, this);
            }
        }
    }

    /// <summary>
    /// Duration scales with distance: at distance 10 and global speed 2, 10 × 0.047 / 2 = 0.235 s.
    /// With no park transform the sword is cleared instead of moved.
    /// </summary>
    public void TryMove()
    {
        Transform handTran = Singleton<SwordViews>.Instance.GetHandTran(this);
        if (handTran != null)
        {
            swordInfoGO.transform.position = handTran.position;
        }

        Transform targetTrans = Singleton<SwordViews>.Instance.GetParkTran(waitParkID, IsSellSword);
        if (targetTrans == null)
        {
            ClearData();
            return;
        }
        swordInfoGO.transform.localEulerAngles = new Vector3(-90f, 0);
        float moveTime = Mathf.Abs(Vector3.Distance(swordInfoGO.transform.position, targetTrans.position)) * SwordMgr.MOVE_WAIT_TIME / Singleton<StageMgr>.Instance.GetGlobalSpeed(WorldID);
        moveTW = swordInfoGO.transform.DOMove(targetTrans.position, moveTime).OnComplete(() =>
        {
            CompleteMove();
            SwordInfoGO.transform.rotation = targetTrans.rotation;
        });

    }


    /// <summary>
    /// A sold sword is cleared on arrival. Any other sword becomes WaitSell, and the world id is
    /// sent with it.
    /// </summary>
    public void CompleteMove()
    {
        if (IsSellSword)
        {
            ClearData();
        }
        else
        {
            CurSwordState = SwordState.WaitSell;
            Send.SendMsg(SendType.SwordWaitSell, WorldID, this);
        }
    }


    /// <summary>
    /// StopTW halts the park move first so two tweens do not fight over the position.
    /// </summary>
    public void Sell(CustomerInfo _customerInfo, Transform handTR, int index)
    {
        StopTW();
        CurSwordState = SwordState.Sell;
        CurCustomerInfo = _customerInfo;
        Vector3 targetPos = index == 0 ? customerPosR : customerPosL;
        Vector3 targetAngle = index == 0 ? customerAngleR : customerAngleL;

        swordInfoGO.transform.DOMove(targetPos, GetMoveTime(0.5f)).SetEase(Ease.Linear).OnComplete(() =>
        {
            swordInfoGO.transform.eulerAngles = targetAngle;
            IsCompleteMove = true;
            SetParent(handTR);
        });
    }

    /// <summary>
    /// A zero local position and fixed angles seat the sword in the hand. With no hand the sword is
    /// only flagged hidden.
    /// </summary>
    private void SetParent(Transform handTR)
    {
        if (handTR != null)
        {
            swordInfoGO.transform.SetParent(handTR);
            swordInfoGO.transform.localEulerAngles = new Vector3(-90f, 0f);
            swordInfoGO.transform.localPosition = Vector3.zero;
        }
        else
        {

            IsHide = true;
        }
    }


    private void StopTW()
    {
        if (moveTW != null)
        {
            moveTW.Kill();
        }
        if (rotateTW != null)
        {
            rotateTW.Kill();
        }
    }


    /// <summary>
    /// Divides by customer speed and clamps at 0.1 s: 0.5 / 2 gives 0.25, while 0.5 / 10 = 0.05
    /// becomes 0.1.
    /// </summary>
    public float GetMoveTime(float time)
    {
        float minT = 0.1f;
        float moveTime = time / Singleton<CustomerMgr>.Instance.GetCustomerSpeed(WorldID);
        moveTime = moveTime <= minT ? minT : moveTime;
        return moveTime;
    }



}
