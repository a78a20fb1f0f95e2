/// <summary>
/// Runs every manager and view through Init, StartBattle, the frame calls and Clear, in the order
/// their reads need: a manager is set up before anything that reads it.
/// </summary>
public class BattleMgr : Singleton<BattleMgr>
{
    public DeviceType deviceType;

    public void Init()
    {
        Singleton<AdManager>.Instance.Init();

        // The grade is read by TimeMgr, the world states and the refits.
        Singleton<SettingsMgr>.Instance.Init();
        Singleton<CurrencyMgr>.Instance.Init();
        Singleton<GradeMgr>.Instance.Init();
        Singleton<BonusMgr>.Instance.Init();
        Singleton<TimeMgr>.Instance.Init();

        // WorldMgr sends WorldChange during Init, before any view listens; the stages need its
        // world list and the bottom data.
        Singleton<WorldMgr>.Instance.Init();
        Singleton<BottomDataMgr>.Instance.Init();
        Singleton<QueueMgr>.Instance.Init();
        Singleton<RefitMgr>.Instance.Init();
        Singleton<SkinMgr>.Instance.Init();
        Singleton<StageMgr>.Instance.Init();

        Singleton<SwordMgr>.Instance.Init();
        Singleton<CustomerMgr>.Instance.Init();
        Singleton<PathMgr>.Instance.Init();
        Singleton<TeachMgr>.Instance.Init();
        Singleton<SpinMgr>.Instance.Init();
        Singleton<OfflineMgr>.Instance.Init();
        Singleton<PlayerMgr>.Instance.Init();
        Singleton<RateMgr>.Instance.Init();
        Singleton<ScoreMgr>.Instance.Init();
        Singleton<LeaderboardManager>.Instance.Init();

        Singleton<GroundMgr>.Instance.Init();
        Singleton<EffectMgr>.Instance.Init();
        Singleton<ParticleMgr>.Instance.Init();
        Singleton<StageView>.Instance.Init();
        Singleton<SwordViews>.Instance.Init();
        Singleton<CustomerViews>.Instance.Init();
        Singleton<RefitViews>.Instance.Init();
        CameraProxy.Instance.Init();
    }

    public void StartBattle()
    {
        Singleton<StageMgr>.Instance.StartBattle();
        Singleton<StageView>.Instance.StartBattle();
        Singleton<GroundMgr>.Instance.StartBattle();
        CameraProxy.Instance.StartBattle();
        Singleton<PlayerMgr>.Instance.StartBattle();
        Singleton<EffectMgr>.Instance.StartBattle();

        Singleton<BottomDataMgr>.Instance.StartBattle();
        Singleton<QueueMgr>.Instance.StartBattle();
        Singleton<RefitMgr>.Instance.StartBattle();
        Singleton<PathMgr>.Instance.StartBattle();
        Singleton<SwordMgr>.Instance.StartBattle();
        Singleton<TeachMgr>.Instance.StartBattle();
        Singleton<SkinMgr>.Instance.StartBattle();
        Singleton<CustomerMgr>.Instance.StartBattle();
        Singleton<CustomerViews>.Instance.StartBattle();
        Singleton<SwordViews>.Instance.StartBattle();
        Singleton<RefitViews>.Instance.StartBattle();

        // The opening customers need the customer, path and queue managers and the views.
        Singleton<WorldMgr>.Instance.StartBattle();
        // Sends RefreshDaily and RefreshOfflineTime, which run the spin reset, the offline check and
        // the skin cooldown; OfflineMgr.StartBattle would repeat the offline check, so it is not called.
        Singleton<TimeMgr>.Instance.StartBattle();

        Send.SendMsg(SendType.OnStartBattle);
    }

    public void Update()
    {
        Singleton<AdManager>.Instance.OnUpdate();
        Singleton<PlayerMgr>.Instance.Update();
        Singleton<BonusMgr>.Instance.Update();
        Singleton<WorldMgr>.Instance.Update();
        Singleton<CustomerMgr>.Instance.Update();
        Singleton<StageMgr>.Instance.Update();
        Singleton<SkinMgr>.Instance.Update();
        Singleton<TeachMgr>.Instance.Update();
        Singleton<CustomerViews>.Instance.Update();
    }

    public void LateUpdate()
    {
        Singleton<StageView>.Instance.LateUpdate();
        Singleton<SwordViews>.Instance.LateUpdate();
    }

    /// <summary>
    /// The reverse of Init.
    /// </summary>
    public void Clear()
    {
        CameraProxy.Instance.Clear();
        Singleton<RefitViews>.Instance.Clear();
        Singleton<CustomerViews>.Instance.Clear();
        Singleton<SwordViews>.Instance.Clear();
        Singleton<StageView>.Instance.Clear();
        Singleton<EffectMgr>.Instance.Clear();
        Singleton<GroundMgr>.Instance.Clear();

        Singleton<LeaderboardManager>.Instance.Clear();
        Singleton<ScoreMgr>.Instance.Clear();
        Singleton<RateMgr>.Instance.Clear();
        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<OfflineMgr>.Instance.Clear();
        Singleton<SpinMgr>.Instance.Clear();
        Singleton<TeachMgr>.Instance.Clear();
        Singleton<PathMgr>.Instance.Clear();
        Singleton<CustomerMgr>.Instance.Clear();
        Singleton<SwordMgr>.Instance.Clear();

        Singleton<StageMgr>.Instance.Clear();
        Singleton<SkinMgr>.Instance.Clear();
        Singleton<RefitMgr>.Instance.Clear();
        Singleton<QueueMgr>.Instance.Clear();
        Singleton<BottomDataMgr>.Instance.Clear();
        Singleton<WorldMgr>.Instance.Clear();

        Singleton<TimeMgr>.Instance.Clear();
        Singleton<BonusMgr>.Instance.Clear();
        Singleton<GradeMgr>.Instance.Clear();
        Singleton<CurrencyMgr>.Instance.Clear();
        Singleton<SettingsMgr>.Instance.Clear();
    }
}
