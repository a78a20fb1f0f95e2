/// <summary>
/// Declares the game's enums: plain int-backed lists that name states, message kinds, rewards, ads,
/// UI options and device shapes. Any member not given a value is one more than the member before
/// it, and the first member defaults to 0. So SendType and ShowAdType start at 1, CatchType gives
/// Free and Normal the same value, and every other enum counts from 0. Adding a member in the
/// middle renumbers every member after it, which changes what any value kept as an integer maps to.
/// </summary>
public enum OpenAnimType
{
    None,
    Position,
    Scale,
    Alpha,
    ScaleAndAlpha,
    Custom
}

/// <summary>
/// Holds a single member, MainScene, with value 0, which is also what any unassigned OperationState
/// holds.
/// </summary>
public enum OperationState
{
    MainScene
}

public enum PackageType
{
    PingCe,
    BaiBao,
    AD
}

/// <summary>
/// None is 0 and leads the list; the lower-case ribbon and coin keep that casing in their names and
/// in any ToString text.
/// </summary>
public enum ParticleType
{
    None,
    Collect,
    CollectSuper,
    Click,
    ribbon,
    coin,
    EggBlast,
    NewSkin,
    FxForge
}

public enum QueueType
{
    Customer,
    Capacity,
    QueueLength
}

public enum RefitItemState
{
    Unlcok,
    Lock
}

public enum RefitType
{
    Speed,
    Gold
}

public enum RequestType
{
    Inter,
    Reward,
    Banner
}

public enum RewardType
{
    Speed,
    DoubleGold,
    Exp,
    Gold,
    Diamond
}

/// <summary>
/// Numbering starts at 1, and each later member is one more than the one above: LoadingProgress is
/// 2, GradeChange is 4 and LangChange is 134. A SendType that was never assigned holds 0, which
/// matches no member here.
/// </summary>
public enum SendType
{
    TimeUpdate = 1,
    LoadingProgress,
    SignChane,
    GradeChange,
    ExpChange,
    GoldChange,
    ScoreChange,
    RoleChange,
    SignDayChange,
    TryUnLockItem,
    UnLockItemSuccess,
    UseItemChange,
    TaskComplete,
    TaskValueChange,
    AddExp,
    CanGradeUp,
    GradeUpClick,
    CollectLevelUp,
    OpenLevelCollect,
    WorldChange,
    ChooseWorld,
    BonusOver,
    BonusTimeChange,
    HideBtnBonus,
    FlyBonusClick,
    ResetFlyBonus,
    CollectFlyBonus,
    CheckADReady,
    ShowBonusView,
    RefreshBonusProgress,
    HideBonusView,
    ShowFlyBonus,
    GlobalGoldChange,
    GlobalSpeedChange,
    GlobalExpChange,
    MoveBoostRoot,
    RemoveBoostTip,
    ShowBoost,
    HideBoost,
    BoostOver,
    GlobalBoostChange,
    ShowBoostAD,
    BottomDataChange,
    UnlockWorld,
    WorldInfoChange,
    CloseWorldWin,
    QueueInfoChange,
    RefitUIInfoChange,
    OnQueueStationClick,
    FocusOut,
    FocusOn,
    RefreshOfflineTime,
    CollectOffline,
    CtrlDown,
    CtrlUp,
    CtrlDrag,
    ShowClickEffect,
    ClickRightTimeChange,
    ClickLeftTimeChange,
    TeachIndexChange,
    NexTeach,
    TeachComplete,
    RefreshTeach,
    SetTeachCount,
    FreeStateChange,
    StageInfoChange,
    CreateCustomer,
    CurrentCustomerInfoChange,
    EnterCustomerChange,
    WaitCustomerChange,
    HideCustomerChange,
    SetSwordParent,
    CreateSword,
    SwordInfoChange,
    RefreshStageItemView,
    AddWaitSellSowrd,
    AddWaitSellItem,
    RemoveWaitSellSowrd,
    ClearSwordInfo,
    MoveSwordToSell,
    SwordWaitSell,
    CustomerInfoClear,
    CheckSellSword,
    CreateRefitTip,
    RefitInfoChange,
    CreateGoldEffect,
    AlreadyRate,
    ShowHitEffect,
    OnStartBattle,
    CatchSuccess,
    CatchFail,
    CatchDownClick,
    CatchRightDown,
    CatchRightUp,
    CatchLeftDown,
    CatchLeftUp,
    CatchComplete,
    HideSkinBG,
    CreateSkinTip,
    CatchSkinClick,
    ResetCatchTime,
    SkinWindowClose,
    LogDisplayDollAD,
    CatchDollReady,
    CatchDollTimeChange,
    SkinfoChange,
    SkinIndexChange,
    UnlockNewSkin,
    ClickManual,
    StopForge,
    StartForge,
    ShowNearViewChange,
    RefreshStageView,
    ResetStageParent,
    SuperChange,
    RefreshDaily,
    SkipDaily,
    DailyFreeCountChange,
    RewardSpin,
    RewardBonus,
    RewardSpinResult,
    BoostCountChange,
    SellClickSword,
    CreateStageGoldEffect,
    TryClickStage,
    RefreshForgeTeach,
    InitJson,
    FinishReadJson,
    FinsihReadJson,
    ShowWaitTeach,
    CtrlEndDrag,
    CreateDragEffect,
    ResetWaitClick,
    LangChange
}

public enum ShopItemState
{
    InUse,
    CanUse,
    Lock
}

/// <summary>
/// Banner is pinned to 1, so ChaPing is 2, VideoAD 3, Reward 4 and Splash 5, and the zero value has
/// no name.
/// </summary>
public enum ShowAdType
{
    Banner = 1,
    ChaPing,
    VideoAD,
    Reward,
    Splash
}

public enum SignState
{
    CanSign,
    Signed,
    SignLock
}

public enum SkinQuality
{
    Common,
    Rare,
    Epic,
    Legendary
}

public enum SkinType
{
    None,
    Gold
}

public enum SoundType
{
    Click,
    Collect,
    Cost,
    Earn,
    GradeUp
}

/// <summary>
/// Values count up from None 0: Pick1 is 2, Rock1 5, Manual1 12, Hit3 17 and HandUp 19.
/// </summary>
public enum StageAnimState
{
    None,
    Mining,
    Pick1,
    Pick2,
    Pick3,
    Rock1,
    Rock2,
    Rock3,
    MoveRock,
    WaitForge,
    GetSword,
    PutSowrd,
    Manual1,
    Hit1,
    Manual2,
    Hit2,
    Manual3,
    Hit3,
    CompleteSword,
    HandUp
}

public enum StageState
{
    Unlcok,
    Lock
}

public enum StageType
{
    None,
    Forge,
    Sharpen,
    Quench,
    Stone,
    Fire
}

public enum SwordState
{
    None,
    Show,
    MoveToSell,
    WaitSell,
    Sell
}

public enum TaskState
{
    Doing,
    Complete
}

public enum TaskType
{
    Nothing,
    SignInDay,
    GradeNum,
    BestScore,
    GameTimes,
    ReliveTimes
}

public enum TeachState
{
    Doing,
    Complete
}

public enum TeachType
{
    None,
    RightClick,
    Bottom,
    Fly,
    Spin,
    Queue,
    LeftClick,
    Skin,
    Bonus,
    Refit,
    World,
    Boost
}

public enum TipItemState
{
    None,
    Move,
    Show,
    Hide
}

/// <summary>
/// Unlocked is 0, Fail 1 and Success 2, so a zero or unassigned result reads as Unlocked.
/// </summary>
public enum UnLockItemResult
{
    Unlocked,
    Fail,
    Success
}

/// <summary>
/// UnLockType and UnlockType below are separate types because C# names are case-sensitive; this one
/// is None 0, Gold 1, Task 2.
/// </summary>
public enum UnLockType
{
    None,
    Gold,
    Task
}

/// <summary>
/// Road is 0 and Refit is 1, with no None member, so an unassigned UnlockType reads as Road.
/// </summary>
public enum UnlockType
{
    Road,
    Refit
}

public enum VibrateType
{
    Selection,
    Success,
    Warning,
    Failure,
    LightImpact,
    MediumImpact,
    HeavyImpact
}

public enum WindowType
{
    Normal,
    Modal,
    Tips,
    System
}

/// <summary>
/// InUse is 0, Unlock 1, CanUnlock 2 and Lock 3, so an unassigned WorldState reads as InUse.
/// </summary>
public enum WorldState
{
    InUse,
    Unlock,
    CanUnlock,
    Lock
}

/// <summary>
/// None (0) is a free customer slot; the rest run in the order a customer walks them.
/// </summary>
public enum CustomerState
{
    /// <summary>
    /// Values run from None 0 to Outer 7 in walking order, so a later state on the path compares
    /// greater than an earlier one.
    /// </summary>
    None,
    Enter,
    MoveHide,
    Hide,
    MoveWait,
    Wait,
    WaitOuter,
    Outer
}

public enum DollState
{
    Lock,
    Unlock,
    CanUpgrade
}

public enum CatchState
{
    None,
    Down,
    Up
}

public enum CatchMoveState
{
    None,
    Left,
    Right
}

/// <summary>
/// Free is the catch button's name for a Normal grab, so both start the cooldown.
/// </summary>
public enum CatchType
{
    Normal,
    /// <summary>
    /// Free takes Normal's value 0, and Diamond, following Free, becomes 1. Since two names share
    /// 0, ToString on that value may give either name, so compare values rather than names.
    /// </summary>
    Free = Normal,
    Diamond
}

public enum CollectType
{
    Offline,
    LevelUp
}

public enum DataType
{
    Speed,
    Price,
    Stage
}

public enum GoldType
{
    Gold,
    Diamond
}

public enum BonusType
{
    Speed,
    Gold,
    Exp,
    Boost,
    Skin,
    Spin,
    Collect_Level_Reward,
    Collect_Offline_Reward
}

public enum AccessoryType
{
    Queue,
    Refit,
    Wolrd,
    Spin
}

/// <summary>
/// Screen shapes: PhoneX is tall (about 2:1), Ipad is wide (about 4:3).
/// </summary>
public enum DeviceType
{
    /// <summary>
    /// Phone is 0, PhoneX 1 and Ipad 2, so an unassigned DeviceType reads as Phone.
    /// </summary>
    Phone,
    PhoneX,
    Ipad
}
