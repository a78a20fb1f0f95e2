/*
 * Simulates shop customers per world as a state machine that walks each one along shared paths:
 * Enter, MoveHide, Hide, MoveWait, Wait, WaitOuter, Outer, then back to None for reuse.
 * CustomerMgr keeps one CustomerInfo list per world and ticks every entry each frame. Each
 * CustomerInfo advances MoveTime toward a TargetTime and samples its current path, while the
 * manager reassigns TargetTime to stack customers in line. CustomerViews mirrors only the current
 * world's infos onto pooled CustomerItemView objects matched by SaveKey. Everything reacts through
 * Send messages, so both singletons must register handlers in Init before customers are created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathCreation;
using UnityEngine;

#region CustomerInfo

/// <summary>
/// 客人加载数据
/// </summary>
public class CustomerInfo
{
    /// <summary>
    /// 顶部显示客户数量
    /// </summary>
    public const int MAX_WAIT_COUNT = 4;

    /// <summary>
    /// 客人的状态 路线
    /// </summary>
    private PathCreator path;

    /// <summary>
    ///  客人行进状态
    /// </summary>
    private float moveIndex = -1;

    /// <summary>
    /// 客人模型序号
    /// </summary>
    public int BodyIndex { get; set; }

    /// <summary>
    /// 客人行进序号
    /// </summary>
    public int MoveIndex { get; set; }

    /// <summary>
    /// 当前时间
    /// </summary>
    public float MoveTime { get; private set; }

    /// <summary>
    /// 客户点
    /// </summary>
    private CustomerData customerData;

    /// <summary>
    /// 获取移动到的位置
    /// </summary>
    public CustomerData CurCustomerData => customerData;

    /// <summary>
    /// 获取或者设置客人状态
    /// </summary>
    public CustomerState CurCustomerState { get; private set; }

    /// <summary>
    /// 获取世界ID
    /// </summary>
    public int WorldID => m_worldID;

    /// <summary>
    /// Fixed at construction; every queue, speed and earnings lookup for this customer uses it.
    /// </summary>
    private readonly int m_worldID;

    /// <summary>
    /// 获取或者设置需要移动的时间
    /// </summary>
    public float TargetTime
    {
        get => m_targetTime;
        set
        {
            m_targetTime = value;
            // A pending start offset from SetData is applied once, on the first TargetTime
            // assignment, and then cleared. Example: offset 2 with TargetTime 20 gives MoveTime 20
            // × (1 − 0.2) = 16, so the customer starts 80% along its path instead of at 0.
            if (moveIndex != -1)
            {
                var disVal = (1 - moveIndex * 0.1f);
                MoveTime = m_targetTime * disVal;
                moveIndex = -1;
            }
        }
    }

    /// <summary>
    /// 获取序列ID
    /// </summary>
    public long SaveIndex { get; private set; }

    private float m_targetTime;

    /// <summary>
    /// With Stop, sampling at a progress past 1 holds the customer at the path's end, which matters
    /// because MoveTime can overshoot TargetTime by one frame's step.
    /// </summary>
    private EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Stop;

    /// <summary>
    /// 获取加载
    /// </summary>
    public string SaveKey { get; private set; } = "";

    /// <summary>
    /// 获取是否停止移动
    /// </summary>
    public bool IsStopMove { get; private set; } = true;

    /// <summary>
    /// 出售的武器列表
    /// </summary>
    public List<SwordInfo> swordInfoList = new List<SwordInfo>();

    public CustomerInfo(int _worldID)
    {
        m_worldID = _worldID;
    }

    /// <summary>
    /// 设置客人数据
    /// </summary>
    /// <param name="_state">状态</param>
    /// <param name="_saveIndex">序列号</param>
    /// <param name="_moveIndex">移动到队列的位置</param>
    public void SetData(CustomerState _state, long _saveIndex, string _saveKey = "", int _moveIndex = -1)
    {
        CurCustomerState = _state;
        SaveIndex = _saveIndex;
        // Picks one of three body models; CustomerItemView shows the child of Body at this index.
        BodyIndex = UnityEngine.Random.Range(0, 3);
        SetPath();
        // Stored as the pending start offset that the next TargetTime assignment consumes.
        this.moveIndex = _moveIndex;
        // Without a path the key is not stored, so the info keeps its empty SaveKey.
        if (path == null)
        {
            return;
        }

        // An empty key leaves any previous SaveKey in place.
        if (_saveKey != "")
        {
            SaveKey = _saveKey;
        }
    }

    /// <summary>
    /// 设置路径
    /// </summary>
    public void SetPath()
    {
        // Only the four moving states have a path; Hide, Wait and WaitOuter keep the path of the
        // state they came from, which is where the customer stands.
        switch (CurCustomerState)
        {
            case CustomerState.Enter:
                path = Singleton<PathMgr>.Instance.EnterPath;
                break;
            case CustomerState.MoveHide:
                path = Singleton<PathMgr>.Instance.HidePath;
                break;
            case CustomerState.MoveWait:
                path = Singleton<PathMgr>.Instance.WaitPath;
                break;
            case CustomerState.Outer:
                path = Singleton<PathMgr>.Instance.OuterPath;
                break;
        }
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        // Returns the info to the shape CreateEnterCustomer looks for when reusing: state None and
        // an empty SaveKey. The null path stops OnUpdate from moving it.
        SaveKey = "";
        MoveTime = 0;
        swordInfoList.Clear();
        path = null;
        CurCustomerState = CustomerState.None;
        IsStopMove = true;
    }

    /// <summary>
    /// 每帧更新
    /// </summary>
    public void OnUpdate()
    {
        //等待出售
        if (CurCustomerState == CustomerState.WaitOuter)
        {
            // A customer holding swords leaves only after every sword has finished its move to the
            // hands; any incomplete one ends this frame's update early. An empty list counts as
            // complete.
            var isAllComplete = true;
            foreach (var swordInfo in swordInfoList)
            {
                if (!swordInfo.IsCompleteMove)
                {
                    isAllComplete = false;
                    return;
                }
            }

            if (isAllComplete)
            {
                // CustomerOuter switches to Outer and its path, so the rest of this same update
                // already starts the walk out.
                CustomerOuter();
            }
        }

        // Standing states skip movement; their last sampled position stays in customerData for the
        // view.
        if (path == null || CurCustomerState == CustomerState.None
                         || CurCustomerState == CustomerState.Wait ||
                         CurCustomerState == CustomerState.WaitOuter)
        {
            IsStopMove = true;
            return;
        }

        // A hidden customer waits here until the wait area has room, then restarts from 0 on the
        // wait path. Hide has no case in SwitchState, so sitting at progress 1 meanwhile does
        // nothing.
        if (CurCustomerState == CustomerState.Hide && !Singleton<CustomerMgr>.Instance.IsWaitQueueFull(WorldID))
        {
            SetState(CustomerState.MoveWait);
            MoveTime = 0;
            Send.SendMsg(SendType.WaitCustomerChange, WorldID);
        }

        // MoveTime runs toward TargetTime, not toward the full duration; a TargetTime below
        // GetMoveTime makes the customer stop partway, which is how queue slots are laid out.
        // Speed scales the step, so at speed 3 a 20-second path takes about 6.7 seconds.
        if (MoveTime < TargetTime)
        {
            MoveTime += Time.smoothDeltaTime * Singleton<CustomerMgr>.Instance.GetCustomerSpeed(WorldID);
            IsStopMove = false;
        }
        else
        {
            IsStopMove = true;
        }

        var pathProgress = GetMoveProgress();
        customerData.position = path.path.GetPoint(pathProgress, endOfPathInstruction);
        customerData.rotation = path.path.GetRotation(pathProgress, endOfPathInstruction);
        // Only a customer whose TargetTime reaches the full duration gets here; queued customers
        // stop short of 1 and do not switch until their TargetTime is raised.
        if (pathProgress >= 1)
        {
            SwitchState();
        }
    }

    /// <summary>
    /// 切换状态
    /// </summary>
    void SwitchState()
    {
        // Called every frame while progress is at least 1, so a blocked transition simply retries
        // on the next frame.
        switch (CurCustomerState)
        {
            case CustomerState.Enter:
                // With a full queue the customer stays in Enter at the end of the entry path and
                // retries each frame.
                if (!Singleton<CustomerMgr>.Instance.IsQueueFull(WorldID))
                {
                    SetState(CustomerState.MoveHide);
                    MoveTime = 0;
                    TargetTime = CustomerMgr.MOVE_HIDE_TIME;
                    Send.SendMsg(SendType.EnterCustomerChange, WorldID);
                }

                break;
            case CustomerState.MoveHide:
                SetState(CustomerState.Hide);
                Send.SendMsg(SendType.HideCustomerChange);
                break;
            case CustomerState.MoveWait:
                // Only one customer may stand in Wait; the others finish MoveWait and hold at the
                // end of the path until no customer is in Wait.
                if (!Singleton<CustomerMgr>.Instance.IsWaitReady(WorldID))
                {
                    SetState(CustomerState.Wait);
                    MoveTime = 0;
                    TargetTime = CustomerMgr.MOVE_HIDE_TIME;
                    Send.SendMsg(SendType.WaitCustomerChange, WorldID);
                    // CheckSellSword lets CustomerMgr hand any swords already waiting for sale to
                    // this customer.
                    Send.SendMsg(SendType.CheckSellSword, WorldID);
                }

                break;
            case CustomerState.Outer:
                // Views are told first so they can unbind this info before ClearData makes it
                // reusable.
                Send.SendMsg(SendType.CustomerInfoClear, this);
                ClearData();
                break;
        }
    }

    /// <summary>
    /// The path changes only on an actual state change, so setting the current state again is a
    /// no-op.
    /// </summary>
    void SetState(CustomerState state)
    {
        if (CurCustomerState != state)
        {
            CurCustomerState = state;
            SetPath();
        }
    }

    /// <summary>
    /// 获取位移进度
    /// </summary>
    /// <returns></returns>
    public float GetMoveProgress() => MoveTime / GetMoveTime();

    /// <summary>
    /// Hands this waiting customer up to the allowed number of swords and starts the handover;
    /// OnUpdate sends the customer off once every sword's IsCompleteMove is set. Example: three
    /// swords offered with a stage attribute of 5 yields one; at 12 or more, two. Swords are
    /// appended to swordInfoList, which ClearData empties.
    /// </summary>
    public void MoveOut(List<SwordInfo> swordList)
    {
        // Stage attribute threshold for selling a second weapon.
        int minSell = CustomerMgr.DOUBLE_SWORD_LEVEL;
        int curCount = swordList.Count;
        int minCount = 1;
        int maxCount = CustomerMgr.MAX_SWORD_COUNT;
        int curBottomAttribute = (int)Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).stageData.GetAttribute();
        int canSellCount = minCount;  //试玩版只能卖出1把武器
        if (curBottomAttribute >= minSell)
        {
            canSellCount = maxCount;  //特定条件解锁后能卖出2把武器
        }
        // Clamps to the allowed count; the first swords in list order are the ones taken.
        curCount = curCount > canSellCount ? canSellCount : curCount;
        
        for (int i = 0; i < curCount; i++)
        {
            swordInfoList.Add(swordList[i]);
        }

        // IsWaitReady counts only Wait, so after this the next MoveWait customer may step into
        // Wait.
        SetState(CustomerState.WaitOuter);
        int showSellCount = swordInfoList.Count;
        // The hand transforms come from the view bound to this info; with no bound view
        // GetHandTrans returns null.
        Send.SendMsg(SendType.RemoveWaitSellSowrd, this, showSellCount,
            Singleton<CustomerViews>.Instance.GetHandTrans(this, showSellCount));
    }

    private void CustomerOuter()
    {
        // TargetTime is set to the full Outer duration so the exit walk runs to the path's end and
        // triggers the final clear in SwitchState.
        TargetTime = CustomerMgr.MOVE_OUTER_TIME;
        SetState(CustomerState.Outer);
        MoveTime = 0;
        // Earnings are the sum of SwordMgr.GetEarn over the sold swords, credited as gold and also
        // sent as experience.
        var earn = new BigNumber();
        var skinIndexList = new List<int>();
        for (int i = 0; i < swordInfoList.Count; i++)
        {
            skinIndexList.Add(swordInfoList[i].SkinIndex);
            earn += Singleton<SwordMgr>.Instance.GetEarn(swordInfoList[i]);
        }

        Singleton<CurrencyMgr>.Instance.AddGold(earn, GoldType.Gold);
        Send.SendMsg(SendType.AddExp, earn);
        // The gold effect plays only for the world on screen; other worlds still earn.
        if (WorldID == Singleton<WorldMgr>.Instance.CurWorldID)
        {
            Send.SendMsg(SendType.CreateGoldEffect, earn, skinIndexList);
        }

        // Re-lays out the wait area now that this customer has left it.
        Send.SendMsg(SendType.WaitCustomerChange, WorldID);
    }

    /// <summary>
    /// 获取移动时间
    /// </summary>
    /// <returns></returns>
    public float GetMoveTime()
    {
        // Full duration of the current state's path; progress is MoveTime over this value, so 1
        // means the path's end. Standing states reuse the time of the path they stand on.
        var time = 0f;
        switch (CurCustomerState)
        {
            case CustomerState.None:
                time = CustomerMgr.MOVE_TIME;
                break;
            case CustomerState.Enter:
                time = CustomerMgr.MOVE_TIME;
                break;
            case CustomerState.MoveHide:
                time = CustomerMgr.MOVE_HIDE_TIME;
                break;
            case CustomerState.Hide:
                time = CustomerMgr.MOVE_HIDE_TIME;
                break;
            case CustomerState.MoveWait:
                time = CustomerMgr.MOVE_WAIT_TIME;
                break;
            case CustomerState.Wait:
                time = CustomerMgr.MOVE_WAIT_TIME;
                break;
            case CustomerState.WaitOuter:
                time = CustomerMgr.MOVE_WAIT_TIME;
                break;
            case CustomerState.Outer:
                time = CustomerMgr.MOVE_OUTER_TIME;
                break;
        }

        return time;
    }
}

#endregion

#region CustomerItemView

/// <summary>
/// 客户加载展示
/// </summary>
public class CustomerItemView : MonoBehaviour
{
    /// <summary>
    /// Inspector mirrors of the bound CustomerInfo, refreshed by SyncPos; this class only writes
    /// them.
    /// </summary>
    public float tagetTime;

    //行进状态
    public float moveIndex;

    public float moveTime;
    public float endTime;
    public bool isStopMove;
    public CustomerState customerState;

    private GameObject walkEffectGO;
    private GameObject shadowGO;
    private Animator animator;
    private CustomerInfo m_customerInfo;
    public string SaveKey { get; private set; } = "";

    /// <summary>
    /// 获取当前客户数据
    /// </summary>
    public CustomerInfo CurCustomerInfo => m_customerInfo;

    /// <summary>
    /// Must run once before SetData: it caches the Shadow, effect and Body children and the two
    /// HandSwordProxy components. The children of Body are the model variants chosen by BodyIndex.
    /// </summary>
    public void Init()
    {
        animator = GetComponent<Animator>();
        shadowGO = Util.GetChildControl<Transform>(this.gameObject, "Shadow").gameObject;
        walkEffectGO = Util.GetChildControl<Transform>(this.gameObject, "effect").gameObject;
        bodyTR = Util.GetChildControl<Transform>(this.gameObject, "Body");
        Util.SetActiveExten(walkEffectGO, false);
        Util.SetActiveExten(shadowGO, true);
        for (int i = 0; i < bodyTR.childCount; i++)
        {
            bodyItemList.Add(bodyTR.GetChild(i).gameObject);
        }

        // First idle gap before a wait animation, between 0.5 and 1 second.
        waitPlayTime = UnityEngine.Random.Range(0.5f, 1f);

        var handSwordProxyTRs = this.gameObject.GetComponentsInChildren<HandSwordProxy>(true);
        HandSwordProxy handSwordProxyL = null;
        HandSwordProxy handSwordProxyR = null;
        // Exactly two proxies are expected, the first taken as the left hand and the second as the
        // right; any other count logs an error and leaves both hand transforms unset.
        if (handSwordProxyTRs.Length == 2)
        {
            handSwordProxyL = handSwordProxyTRs[0];
            handSwordProxyR = handSwordProxyTRs[1];
        }
        else
        {
            Debug.LogError("HandSword Count is wrong : " + handSwordProxyTRs.Length);
            return;
        }

        swordLTR = handSwordProxyL.transform;
        swordRTR = handSwordProxyR.transform;
    }

    [HideInInspector] public Transform swordLTR;
    public Transform swordRTR;
    [HideInInspector] private Transform bodyTR;
    List<GameObject> bodyItemList = new List<GameObject>();

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="_customerInfo"></param>
    public void SetData(CustomerInfo _customerInfo)
    {
        m_customerInfo = _customerInfo;
        SaveKey = m_customerInfo.SaveKey;
        // Starting the cooldown full lets it pass on the first stopped frame, so the first idle
        // animation follows after only the short play gap.
        curColdTime = waitColdTime;
        // Position and body visibility are synced before the object is activated.
        SyncPos();
        for (int i = 0; i < bodyItemList.Count; i++)
        {
            // Only the body child matching BodyIndex stays active.
            Util.SetActiveExten(bodyItemList[i], i == m_customerInfo.BodyIndex);
        }

        Util.SetActiveExten(this.gameObject, true);
    }

    /// <summary>
    /// 清除状态
    /// </summary>
    public void ClearData()
    {
        // Unbinds and hides the view; CustomerViews can then rebind it to another info.
        m_customerInfo = null;
        SaveKey = "";
        Util.SetActiveExten(this.gameObject, false);
    }


    /// <summary>
    /// 每帧更新
    /// </summary>
    public void OnUpdate()
    {
        if (CurCustomerInfo == null)
        {
            return;
        }

        // A view bound to an info with an empty SaveKey clears itself on its next update.
        if (SaveKey == "")
        {
            ClearData();
            return;
        }

        SyncPos();
        UpdateAnim();
    }

    //同步数据
    void SyncPos()
    {
        this.moveIndex = CurCustomerInfo.MoveIndex;
        this.tagetTime = CurCustomerInfo.TargetTime;
        this.moveTime = CurCustomerInfo.MoveTime;
        this.endTime = CurCustomerInfo.GetMoveTime();
        this.isStopMove = CurCustomerInfo.IsStopMove;
        this.customerState = CurCustomerInfo.CurCustomerState;
        // The Walk flag follows IsStopMove, and the animator speed uses the same customer speed
        // that advances MoveTime, so steps match travel.
        animator.SetBool("Walk", !CurCustomerInfo.IsStopMove);
        animator.speed = Singleton<CustomerMgr>.Instance.GetCustomerSpeed(CurCustomerInfo.WorldID);
        // Hidden and unused customers keep the object active but hide body and shadow.
        if (CurCustomerInfo.CurCustomerState == CustomerState.Hide || (CurCustomerInfo.CurCustomerState == CustomerState.None))
        {
            Util.SetActiveExten(bodyTR.gameObject, false);
            Util.SetActiveExten(shadowGO, false);
        }
        else
        {
            Util.SetActiveExten(bodyTR.gameObject, true);
            Util.SetActiveExten(shadowGO, true);
        }

        transform.position = CurCustomerInfo.CurCustomerData.position;
        transform.rotation = CurCustomerInfo.CurCustomerData.rotation;

        // During WaitOuter the walk effect keeps whatever state it last had.
        if (CurCustomerInfo.CurCustomerState == CustomerState.WaitOuter)
        {
            return;
        }

        Util.SetActiveExten(walkEffectGO, Singleton<PlayerMgr>.Instance.IsClickBottomSpeedUp());
    }


    /// <summary>
    /// Seconds of standing still before the next idle animation may start.
    /// </summary>
    float waitColdTime = 2f;
    float curColdTime;
    int waitIndex;
    float curPlayTime;
    bool isPlay;
    private float waitPlayTime;

    /// <summary>
    /// 更新动画
    /// </summary>
    void UpdateAnim()
    {
        // Idle animations cycle only while the customer stands: 2 seconds of cooldown, then a
        // random 0.5 to 1 second gap, then one of three Wait clips, so a new clip starts roughly
        // every 2.5 to 3 seconds. While walking, the counters are frozen.
        if (!CurCustomerInfo.IsStopMove)
        {
            return;
        }

        if (!isPlay)
        {
            curColdTime += Time.deltaTime;
            if (curColdTime >= waitColdTime)
            {
                isPlay = true;
                curColdTime = 0;
            }
            else
            {
                return;
            }
        }

        if (curPlayTime >= waitPlayTime)
        {
            waitPlayTime = UnityEngine.Random.Range(0.5f, 1f);
            waitIndex = UnityEngine.Random.Range(0, 3);
            animator.SetInteger("Wait", waitIndex);
            // PlayWait stays true through the following 2-second cooldown, because that branch
            // returns early, and is cleared once the gap count resumes.
            animator.SetBool("PlayWait", true);
            isPlay = false;
            curPlayTime = 0;
        }
        else
        {
            curPlayTime += Time.deltaTime;
            animator.SetBool("PlayWait", false);
        }
    }

    /// <summary>
    /// The right hand always comes first; the left is added for any count other than 1, matching
    /// the one- or two-sword sale in MoveOut.
    /// </summary>
    public List<Transform> GetCustomerHand(int count)
    {
        List<Transform> handList = new List<Transform>();
        handList.Add(swordRTR);
        if (count != 1)
        {
            handList.Add(swordLTR);
        }

        return handList;
    }
}

#endregion


#region CustomerViews

/// <summary>
/// 客人列表
/// </summary>
public class CustomerViews : Singleton<CustomerViews>
{
    /// <summary>
    /// Views are only ever added to this list; they are cleared and rebound rather than removed.
    /// </summary>
    List<CustomerItemView> itemViewList = new List<CustomerItemView>();

    GameObject CustomerViewRoot;

    /// <summary>
    /// Creates the parent object for views and registers the message handlers that Clear
    /// unregisters.
    /// </summary>
    public void Init()
    {
        CustomerViewRoot = new GameObject("CustomerViewRoot");
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }


    public void StartBattle()
    {
    }

    public void Update()
    {
        foreach (var itemView in itemViewList)
        {
            itemView.OnUpdate();
        }
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.CustomerInfoClear, OnCustomerInfoClear);
        Send.RegisterMsg(SendType.CurrentCustomerInfoChange, OnCurrentCustomerInfoChange);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.CustomerInfoClear, OnCustomerInfoClear);
        Send.UnregisterMsg(SendType.CurrentCustomerInfoChange, OnCurrentCustomerInfoChange);
    }

    void OnCustomerInfoClear(params object[] _objs)
    {
        // Only the current world has bound views, so clears from other worlds are ignored.
        var customerInfo = (CustomerInfo) _objs[0];
        if (customerInfo.WorldID != Singleton<WorldMgr>.Instance.CurWorldID)
        {
            return;
        }

        // Unbinds the first view bound to this exact info.
        foreach (var itemView in itemViewList.Where(x => x.CurCustomerInfo == customerInfo))
        {
            itemView.ClearData();
            break;
        }
    }

    private void OnCurrentCustomerInfoChange(object[] _objs)
    {
        RefreshList();
    }

    /// <summary>
    /// All views are unbound and then rebound to the new world's customers, reusing the same
    /// objects.
    /// </summary>
    void OnWorldChange(params object[] _objs)
    {
        foreach (var itemView in itemViewList)
        {
            itemView.ClearData();
        }

        RefreshList();
    }

    /// <summary>
    /// Binds each customer of the current world to a view. It first tries a view already holding
    /// the same SaveKey, then a free view named Customer(Clone), and only then a new one from the
    /// pool. Every matched view is rebound through SetData, which also re-syncs its position.
    /// </summary>
    void RefreshList()
    {
        var currWorldID = Singleton<WorldMgr>.Instance.CurWorldID;
        var customerInfoList = Singleton<CustomerMgr>.Instance.GetCustomerInfoList(currWorldID);
        if (customerInfoList == null)
        {
            return;
        }

        var length = customerInfoList.Count;
        for (int i = 0; i < length; i++)
        {
            var itemInfo = customerInfoList[i];
            CustomerItemView item = null;
            foreach (var itemView in itemViewList.Where(x => x.SaveKey == itemInfo.SaveKey))
            {
                item = itemView;
                break;
            }

            if (item == null)
            {
                var cloneName = "Customer(Clone)";
                foreach (var itemView in itemViewList.Where(x =>
                             x.SaveKey == "" && x.CurCustomerInfo == null && x.name.Equals(cloneName)))
                {
                    item = itemView;
                    break;
                }
            }

            if (item == null)
            {
                var go = Singleton<ObjectPool>.Instance.Get("Env", "Customer",
                    CustomerViewRoot.transform, false);
                // New objects stay inactive until SetData has positioned them; Init must run
                // before SetData because SetData relies on the cached children.
                go.SetActive(false);
                item = Util.AddMissingComponent<CustomerItemView>(go);
                item.Init();
                itemViewList.Add(item);
            }

            item.SetData(itemInfo);
        }
    }

    /// <summary>
    /// Returns the hands of the first view bound to this info, or null when none is, for example
    /// for a customer in a world not on screen.
    /// </summary>
    public List<Transform> GetHandTrans(CustomerInfo customerInfo, int count)
    {
        foreach (var itemView in itemViewList.Where(x => x.CurCustomerInfo == customerInfo))
        {
            return itemView.GetCustomerHand(count);
        }

        return null;
    }
}

#endregion

#region CustomerMgr

/// <summary>
/// 客人管理器
/// </summary>
public class CustomerMgr : Singleton<CustomerMgr>
{
    /// <summary>
    /// 初始进队列时间
    /// </summary>
    public const float MOVE_TIME = 20;

    /// <summary>
    /// 出队列时间
    /// </summary>
    public const float MOVE_OUTER_TIME = 7.5f;

    /// <summary>
    /// 收缩时间
    /// </summary>
    public const float MOVE_HIDE_TIME = 2;

    /// <summary>
    /// 移动速度
    /// </summary>
    public const float MOVE_SPEED = 1.5f;

    /// <summary>
    /// 等待显示时间
    /// </summary>
    public const float MOVE_WAIT_TIME = 5;

    /// <summary>
    /// Most swords one customer takes once the stage attribute reaches DOUBLE_SWORD_LEVEL.
    /// </summary>
    public const int MAX_SWORD_COUNT = 2;

    /// <summary>
    /// 双手剑等级
    /// </summary>
    public const int DOUBLE_SWORD_LEVEL = 12;

    /// <summary>
    /// 客户端值队列客户数量
    /// </summary>
    const int MAX_WAIT_QUEUE_COUNT = 5;

    /// <summary>
    /// 初始生成的人
    /// </summary>
    const int INIT_HUMAN_COUNT = 4;

    /// <summary>
    /// 基础出售价格
    /// </summary>
    const float BASE_EARN = 45f;

    /// <summary>
    /// SaveIndex wraps to 0 once it exceeds this value.
    /// </summary>
    const long MAX_INDEX = 100000000000000;

    int InitHumanCount = 0;
    private long saveIndex;

    /// <summary>
    /// 客人序列
    /// </summary>
    public long SaveIndex
    {
        get => saveIndex;
        set
        {
            // SaveIndex orders entry customers in SortEnter and forms their SaveKey; the wrap
            // keeps it bounded.
            if (value > MAX_INDEX)
            {
                value = 0;
            }

            saveIndex = value;
        }
    }

    /// <summary>
    /// 客户信息字典
    /// </summary>
    public Dictionary<int, List<CustomerInfo>> customerInfoDic = new Dictionary<int, List<CustomerInfo>>();

    public void Init()
    {
        InitHumanCount = INIT_HUMAN_COUNT;
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }


    public void StartBattle()
    {
    }

    /// <summary>
    /// Ticks every customer of every world, not just the current one, so off-screen worlds keep
    /// serving and earning.
    /// </summary>
    public void Update()
    {
        foreach (var item in customerInfoDic)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].OnUpdate();
            }
        }
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.CreateCustomer, OnCreateCustomer);
        Send.RegisterMsg(SendType.SwordWaitSell, OnSwordWaitSell);
        Send.RegisterMsg(SendType.CheckSellSword, OnCheckSellSword);
        Send.RegisterMsg(SendType.WaitCustomerChange, OnWaitCustomerChange);
        Send.RegisterMsg(SendType.EnterCustomerChange, OnEnterCustomerChange);
    }


    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.CreateCustomer, OnCreateCustomer);
        Send.UnregisterMsg(SendType.SwordWaitSell, OnSwordWaitSell);
        Send.UnregisterMsg(SendType.CheckSellSword, OnCheckSellSword);
        Send.UnregisterMsg(SendType.WaitCustomerChange, OnWaitCustomerChange);
        Send.UnregisterMsg(SendType.EnterCustomerChange, OnEnterCustomerChange);
    }

    /// <summary>
    /// 检查物品是否出售
    /// </summary>
    /// <param name="_objs"></param>
    private void OnCheckSellSword(object[] _objs)
    {
        // Sent when a customer reaches Wait; pairs any waiting swords with that customer.
        var swordList = Singleton<SwordMgr>.Instance.GetWaitSellSwords((int) _objs[0]);
        if (swordList.Count > 0)
        {
            CreateOuterCustomer((int) _objs[0], swordList);
        }
    }

    private void OnSwordWaitSell(object[] _objs)
    {
        // Payload is the world ID at index 0 and the SwordInfo at index 1.
        var curInfo = (SwordInfo) _objs[1];
        var swordList = Singleton<SwordMgr>.Instance.GetWaitSellSwords(curInfo.WorldID);

        CreateOuterCustomer((int) _objs[0], swordList);
    }

    private void OnWaitCustomerChange(object[] _objs)
    {
        var worldID = (int) _objs[0];
        RefreshWaitCustomer(worldID);
    }

    private void OnEnterCustomerChange(object[] _objs)
    {
        var worldID = (int) _objs[0];
        RefreshEnterCustomer(worldID);
    }

    /// <summary>
    /// 创建客户
    /// </summary>
    /// <param name="_objs"></param>
    private void OnCreateCustomer(object[] _objs)
    {
        // Payload is the world ID, then whether this is the initial fill. No spawn happens while
        // the count of Enter customers has reached the queue's customers attribute.
        var worldID = (int) _objs[0];
        var isInit = (bool) _objs[1];
        var count = GetCustomerStateCount(worldID, CustomerState.Enter);
        if (count >= GetQueueCount(worldID))
        {
            return;
        }

        int initIndex = -1;
        // The first INIT_HUMAN_COUNT spawns during initial fill get slots 0 to 3, spread along the
        // entry path; the counter is shared across all worlds.
        if (InitHumanCount > 0 && isInit)
        {
            initIndex = INIT_HUMAN_COUNT - InitHumanCount;
            InitHumanCount--;
        }

        CreateEnterCustomer(worldID, initIndex);
        // Only the on-screen world's views need rebuilding.
        if (worldID == Singleton<WorldMgr>.Instance.CurWorldID)
        {
            Send.SendMsg(SendType.CurrentCustomerInfoChange);
        }
    }

    /// <summary>
    /// 生成出售物品的客户
    /// </summary>
    /// <param name="worldID"></param>
    /// <param name="swordInfoList"></param>
    private void CreateOuterCustomer(int worldID, List<SwordInfo> swordInfoList)
    {
        // Picks the first customer in Wait in list order; with none, the swords stay waiting until
        // a later CheckSellSword.
        var customerInfoList = GetCustomerInfoList(worldID);
        CustomerInfo customerInfo = null;
        foreach (var _customerInfo in customerInfoList.Where(x => x.CurCustomerState == CustomerState.Wait))
        {
            customerInfo = _customerInfo;
            break;
        }

        if (customerInfo == null)
        {
            return;
        }

        customerInfo.MoveOut(swordInfoList);
    }

    /// <summary>
    /// 生成客户
    /// </summary>
    /// <param name="worldID">世界ID</param>
    /// <param name="initIndex">初始化位置</param>
    private void CreateEnterCustomer(int worldID, int initIndex = -1)
    {
        var customerInfoList = GetCustomerInfoList(worldID);
        CustomerInfo customerInfo = null;
        // A cleared info, with state None and an empty key, is reused before a new one is
        // allocated.
        foreach (var _customerInfo in customerInfoList.Where(x => x.CurCustomerState == CustomerState.None && x.SaveKey == ""))
        {
            customerInfo = _customerInfo;
            break;
        }

        if (customerInfo == null)
        {
            customerInfo = new CustomerInfo(worldID);
            customerInfoList.Add(customerInfo);
        }

        // Example: world 1 at index 42 gets key Customer_1_42; the index then advances, so keys
        // differ until it wraps.
        var saveKey = $"Customer_{worldID}_{SaveIndex}";
        customerInfo.SetData(CustomerState.Enter, SaveIndex, saveKey, initIndex);
        SaveIndex++;
        // Needed for a world seen for the first time, because GetCustomerInfoList then returns a
        // fresh list that is not stored.
        customerInfoDic[worldID] = customerInfoList;
        // Re-laying out the entry line also applies the new customer's start offset through the
        // TargetTime setter.
        RefreshEnterCustomer(worldID);
    }

    /// <summary>
    /// 排序
    /// </summary>
    private void SortEnter(List<CustomerInfo> customerInfoList)
    {
        // Ascending SaveIndex puts the oldest spawn first; reused infos get a fresh index and move
        // to the back.
        customerInfoList.Sort((a, b) =>
        {
            if (a.SaveIndex > b.SaveIndex)
            {
                return 1;
            }
            else if (a.SaveIndex == b.SaveIndex)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });
    }

    /// <summary>
    /// 获取队列客户数据列表
    /// </summary>
    public List<CustomerInfo> GetCustomerInfoList(int worldID)
    {
        // Returns the stored list itself, so callers' changes affect the manager; an unknown world
        // gets a new empty list that is not added to the dictionary.
        var customerInfoList = new List<CustomerInfo>();
        if (!customerInfoDic.ContainsKey(worldID))
        {
            return customerInfoList;
        }

        customerInfoList = customerInfoDic[worldID];
        return customerInfoList;
    }


    /// <summary>
    /// 队列容量
    /// </summary>
    public float GetMaxCustomersCount(int worldID)
    {
        return Singleton<QueueMgr>.Instance.GetQueueData(worldID).capacityInfo.GetAttribute();
    }

    /// <summary>
    /// 获取当前队列的客户数量
    /// </summary>
    public int GetQueueCustomerCount(int worldID)
    {
        // Counts customers between entry and sale: MoveHide, Hide, MoveWait and Wait. Enter,
        // WaitOuter and Outer do not use queue capacity.
        var count = 0;
        var customerInfoList = GetCustomerInfoList(worldID);
        foreach (var customerInfo in customerInfoList)
        {
            if (customerInfo.CurCustomerState == CustomerState.MoveHide
                || customerInfo.CurCustomerState == CustomerState.MoveWait
                || customerInfo.CurCustomerState == CustomerState.Hide ||
                customerInfo.CurCustomerState == CustomerState.Wait)
            {
                count++;
            }
        }

        return count;
    }

    public int GetEnterCustomerCount(int worldID)
    {
        var count = 0;
        var customerInfoList = GetCustomerInfoList(worldID);
        foreach (var customerInfo in customerInfoList)
        {
            if (customerInfo.CurCustomerState == CustomerState.Enter)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 是否队列已满
    /// </summary>
    public bool IsQueueFull(int worldID)
    {
        // Gates the Enter to MoveHide step in SwitchState and decides whether the front Enter
        // customer walks to the end.
        return GetQueueCustomerCount(worldID) >= GetMaxCustomersCount(worldID);
    }

    public string GetQueueDes(int worldID)
    {
        return $"{GetMaxCustomersCount(worldID)}";
    }

    /// <summary>
    /// 刷新排队的客人的列表
    /// </summary>
    private void RefreshEnterCustomer(int worldID)
    {
        // Lays out Enter customers along the entry path in spawn order. With a full queue they get
        // TargetTime 20, 18, 16 (MOVE_TIME minus 2 per slot) and stop at progress 1, 0.9, 0.8.
        // With room, the first gets 20 without taking a slot, so the next also gets 20 − 0 × 2 =
        // 20 and later ones 18, 16.
        var customerInfoList = GetCustomerInfoList(worldID);
        if (!customerInfoDic.ContainsKey(worldID))
        {
            return;
        }

        customerInfoList = customerInfoDic[worldID];
        SortEnter(customerInfoList);
        var enterIndex = 0;
        var isFirst = true;
        for (int i = 0; i < customerInfoList.Count; i++)
        {
            if (customerInfoList[i].CurCustomerState == CustomerState.Enter)
            {
                if (isFirst && !IsQueueFull(worldID))
                {
                    customerInfoList[i].TargetTime = MOVE_TIME;
                    isFirst = false;
                    continue;
                }

                isFirst = false;
                var offsetTime = MOVE_HIDE_TIME;
                customerInfoList[i].TargetTime = MOVE_TIME - (enterIndex * offsetTime);
                customerInfoList[i].MoveIndex = enterIndex;
                enterIndex++;
            }
        }
    }

    /// <summary>
    /// 刷新等待出售的客户
    /// </summary>
    /// <param name="worldID"></param>
    private void RefreshWaitCustomer(int worldID)
    {
        // Standing customers in Wait or WaitOuter keep the full 5 seconds and take slots in list
        // order, and MoveWait customers get 5 minus 1 per slot. Example: one Wait followed by two
        // MoveWait gives 5, 4 and 3, stopping the walkers at 0.8 and 0.6 of the wait path.
        var customerInfoList = GetCustomerInfoList(worldID);
        if (!customerInfoDic.ContainsKey(worldID))
        {
            return;
        }

        customerInfoList = customerInfoDic[worldID];
        var setIndex = 0;
        for (var i = 0; i < customerInfoList.Count; i++)
        {
            var info = customerInfoList[i];
            if (info.CurCustomerState == CustomerState.Wait || info.CurCustomerState == CustomerState.WaitOuter)
            {
                info.TargetTime = MOVE_WAIT_TIME;
                customerInfoList[i].MoveIndex = setIndex;
                setIndex++;
            }
            else if (info.CurCustomerState == CustomerState.MoveWait)
            {
                var offsetTime = 1f;
                customerInfoList[i].TargetTime = MOVE_WAIT_TIME - (setIndex * offsetTime);
                customerInfoList[i].MoveIndex = setIndex;
                setIndex++;
            }
        }
    }

    /// <summary>
    /// 是否等待区有人可以出售物品
    /// </summary>
    public bool IsWaitReady(int worldID)
    {
        // True when someone stands in Wait; MoveWait customers hold at the path's end while this
        // is true.
        return GetCustomerStateCount(worldID, CustomerState.Wait) >= 1;
    }

    /// <summary>
    /// 等待区是否已满
    /// </summary>
    public bool IsWaitQueueFull(int worldID)
    {
        // Caps Wait plus MoveWait at 5; Hide customers move onto the wait path only while this is
        // false.
        return GetCustomerStateCount(worldID, CustomerState.Wait) +
            GetCustomerStateCount(worldID, CustomerState.MoveWait) >=
               MAX_WAIT_QUEUE_COUNT;
    }

    /// <summary>
    /// 获取客户状态数量
    /// </summary>
    public int GetCustomerStateCount(int worldID, CustomerState state)
    {
        var count = 0;
        foreach (var info in GetCustomerInfoList(worldID).Where((x => x.CurCustomerState == state)))
        {
            count++;
        }

        return count;
    }

    /// <summary>
    /// 获取准备进入的队列个数
    /// </summary>
    /// <returns></returns>
    public int GetQueueCount(int worldID)
    {
        // Limit on simultaneous Enter customers, taken from the queue's customers attribute and
        // truncated to an int.
        return (int) Singleton<QueueMgr>.Instance.GetQueueData(worldID).customersInfo.GetAttribute();
    }

    /// <summary>
    /// 获取基础获取金额
    /// </summary>
    public BigNumber GetBaseEarn(int worldID)
    {
        // The result multiplies (1 + queue length attribute), the price attribute, BASE_EARN and
        // ToolMgr.Pow(10000, worldID). Example: length 1 and price 2 give 2 × 2 × 45 = 180 before
        // the world factor.
        var datas = Singleton<BottomDataMgr>.Instance.GetDatas(worldID);
        float customersGet = 1 + Singleton<QueueMgr>.Instance.GetQueueData(worldID).lengthInfo.GetAttribute();
        float priceget = datas.priceData.GetAttribute();
        return new BigNumber(customersGet * priceget * BASE_EARN * ToolMgr.Pow(10000, worldID));
    }

    /// <summary>
    /// 获取客人行走速度
    /// </summary>
    /// <returns></returns>
    public float GetCustomerSpeed(int WorldID)
    {
        // Speed is MOVE_SPEED × speed attribute × global speed bonus × click speed, but click
        // speed drops to 1 whenever the bonus exceeds 1. Example: attribute 1, bonus 1, click 2
        // gives 3; with bonus 2 the result is also 3, not 6.
        var speedData = Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).speedData;
        var speed = speedData.GetAttribute();
        var bonusSpeed = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.Speed);
        var playerSpeed = Singleton<PlayerMgr>.Instance.GetClickSpeed(false);
        if (bonusSpeed > 1)
        {
            playerSpeed = 1;
        }

        return MOVE_SPEED * speed * bonusSpeed * playerSpeed;
    }
}

#endregion
