/*
 * Abstract base for the MonoBehaviour that renders one stage. Init finds its child objects by path
 * and hides the sweat, gold effect, outline and click-progress visuals. It then calls InitData to
 * bind the hand sword, cap and world-material proxies. SetData attaches an IStageInfo, copies its
 * key and type, and moves the object to a spawn point. OnUpdate, called by the owner, drives the
 * platform animator from the info's animation time and switches outline and sweat from global
 * manager state. Init must run before SetData and OnUpdate, because both read the fields Init
 * fills.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public abstract class IStageItemView : MonoBehaviour
{
    public string SaveKey { get; protected set; } = "";
    public IStageInfo CurStageInfo { get; protected set; }
    public StageType CurStageType { get; protected set; }
    public Animator platformAnimator;
    protected HandSwordProxy handSwordProxy;
    protected List<GameObject> capList = new List<GameObject>();
    protected Transform goldTR;
    protected GameObject sweatGO;
    protected GameObject goldEffectGO;
    protected SkinnedMeshRenderer skinMR;
    protected SkinnedMeshRenderer stageMR;
    protected List<WorldMatProxy> worldMatList = new List<WorldMatProxy>();
    protected List<Outline> outlineList;
    protected GameObject waitClickGO;

    public abstract void Refresh(bool showEffect = false);

    public virtual void Init()
    {
        platformAnimator = Util.GetChildControl<Animator>(gameObject, "platform");
        // Only Outline components under the platform are collected, so SetOutline never touches
        // outlines elsewhere on the stage.
        outlineList = platformAnimator.transform.GetComponentsInChildren<Outline>().ToList();
        goldTR = Util.GetChildControl<Transform>(gameObject, "GoldRoot");
        sweatGO = Util.GetChildControl<Transform>(gameObject, "sweat").gameObject;
        goldEffectGO = Util.GetChildControl<Transform>(gameObject, "Star").gameObject;
        waitClickGO = Util.GetChildControl<Transform>(gameObject, "ClickProgress").gameObject;
        skinMR = Util.GetChildControl<SkinnedMeshRenderer>(gameObject, "platform/body01");
        Util.SetActiveExten(sweatGO, false);
        Util.SetActiveExten(goldEffectGO, false);
        // This has to come after outlineList is filled on the line above, because SetOutline
        // iterates that list and the field starts out unassigned.
        SetOutline(false);
        Util.SetActiveExten(waitClickGO, false);
        // InitData runs last because its SetMat call writes to skinMR and goldEffectGO, which are
        // assigned just above.
        InitData();
    }

    public virtual void SetData(IStageInfo _stageInfo,Transform spawnTR)
    {
        CurStageInfo = _stageInfo;
        // With null info only CurStageInfo is cleared; SaveKey, type and position keep their old
        // values, and OnUpdate does nothing until real data arrives.
        if (CurStageInfo == null)
        {
            return;
        }
        CurStageType = _stageInfo.CurStageType;
        SaveKey = CurStageInfo.SaveKey;
        Vector3 pos = spawnTR.position;
        // Only x and z come from the spawn point and the height is fixed: a spawn at (2, 0, -5)
        // places the stage at (2, 3.58, -5).
        gameObject.transform.position = new Vector3(pos.x, 3.58f, pos.z);
        // The gold tip scale is re-read on every SetData so it follows the current move level.
        SetGoldTipSize();
    }

    public virtual void ClearData()
    {
        SaveKey = "";
        CurStageInfo = null;
        // ShowActive is the matching call that reactivates the object.
        Util.SetActiveExten(gameObject, false);
    }

    public virtual void OnUpdate()
    {
        if (CurStageInfo == null)
        {
            return;
        }
        UpdateAnim();
        // The outline requested by IsStopHand can still be suppressed inside SetOutline by the
        // stage attribute check.
        SetOutline(CurStageInfo.IsStopHand);
        // Sweat shows while either the click speed-up or the global speed bonus is active.
        Util.SetActiveExten(sweatGO, Singleton<PlayerMgr>.Instance.IsClickTopSpeedUp() || Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.Speed));
    }

    protected virtual void UpdateAnim()
    {
        // The third argument of Animator.Play is normalized time, so AnimTime is read as a
        // fraction of the "Stage" clip rather than in seconds.
        platformAnimator.Play("Stage", -1, CurStageInfo.AnimTime());
    }

    protected virtual void InitData()
    {
        // The material is chosen once here from the gold bonus; later bonus changes only take
        // effect if SetMat is called again.
        SetMat(Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.Gold));
        HandSwordProxy[] handSwordList = gameObject.GetComponentsInChildren<HandSwordProxy>();
        // Exactly one HandSwordProxy is required; with zero or several, handSwordProxy stays unset
        // and only an error is logged.
        if (handSwordList.Length == 1)
        {
            this.handSwordProxy = handSwordList[0];
        }
        else
        {
            Debug.LogError("HandSword Count is wrong : " + handSwordList.Length);
        }
        CapProxy[] cap = gameObject.GetComponentsInChildren<CapProxy>();
        // Without a CapProxy the method returns here, so worldMatList keeps the empty list from
        // its field initializer.
        if (cap.Length < 1)
        {
            Debug.LogError("Cap is wrong!");
            return;
        }
        // Only the first CapProxy found is used, and it is initialized before its CapList is read.
        cap[0].Init();
        capList = cap[0].CapList;

        worldMatList = gameObject.GetComponentsInChildren<WorldMatProxy>().ToList();
    }

    protected void ShowActive()
    {
        Util.SetActiveExten(gameObject, true);
        // The IsNew flag is cleared the first time the stage is shown; CurStageInfo must be set
        // before this is called.
        if (CurStageInfo.IsNew)
        {
            CurStageInfo.IsNew = false;
        }
    }

    public void SetMat(bool isGold)
    {
        if (isGold)
        {
            // Assigning sharedMaterial swaps the shared asset instead of creating a per-renderer
            // copy, and the gold star effect follows the same flag.
            skinMR.sharedMaterial = Singleton<StageView>.Instance.HumanGoldMat;
            Util.SetActiveExten(goldEffectGO, true);
        }
        else if (!isGold)
        {
            skinMR.sharedMaterial = Singleton<StageView>.Instance.HumanMat;
            Util.SetActiveExten(goldEffectGO, false);
        }
    }

    public void SetSkin()
    {
        // With no info or a SkinIndex of -1, every cap is hidden.
        if (CurStageInfo == null || CurStageInfo.SkinIndex == -1)
        {
            for (int i = 0; i < capList.Count; i++)
            {
                Util.SetActiveExten(capList[i], false);
            }
            return;
        }
        for (int i = 0; i < capList.Count; i++)
        {
            // Caps are matched by child name against the decimal skin index: SkinIndex 2 shows
            // only the cap named "2".
            Util.SetActiveExten(capList[i], capList[i].name == string.Format("{0}", CurStageInfo.SkinIndex));
        }
    }

    public virtual void ResetParent()
    {
        
    }
    
    public void CreateGoldTip(BigNumber num, int skinID)
    {
        // The coin particle sits under goldTR at a fixed local offset, tilted -35 degrees about x
        // and scaled to 0.4.
        GameObject go = Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.coin, goldTR, new Vector3(0.73f, 0.533f , -0.87f));
        go.transform.localEulerAngles = new Vector3(-35, 0);
        go.transform.localScale = Vector3.one * 0.4f;
        // The earn text comes from the "Env"/"txtEarn" pool under goldTR, and EarnProxy is
        // obtained through AddMissingComponent before its data is set.
        EarnProxy earnProxy = Util.AddMissingComponent<EarnProxy>(Singleton<ObjectPool>.Instance.Get("Env", "txtEarn", goldTR));
        earnProxy.SetData(num, new List<int> { skinID });
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Earn);
    }

    /// <summary>
    /// 尝试点击这个舞台
    /// </summary>
    public void ClickStage()
    {
        // A click is only a message carrying SaveKey; receivers identify the stage by that key.
        Send.SendMsg(SendType.TryClickStage, SaveKey);
    }
    
    public void PlayClickWaitAnim()
    {
        
    }

    private void SetOutline(bool show)
    {
        if (show)
        {
            // Even when requested, the outline shows only while the current stage data attribute
            // is 16 or less; an attribute of 17 hides it.
            show = Singleton<BottomDataMgr>.Instance.GetCurDatas().stageData.GetAttribute() <= 16;
        }
        foreach (Outline outline in this.outlineList)
        {
            // enabled is written only when it differs from the wanted value.
            if (outline.enabled != show)
            {
                outline.enabled = show;
            }
        }
    }
    
    public void SetGoldTipSize()
    {
        // Move level 1 gives scale 1.25, 2 gives 1.5, 3 gives 1.75, 4 or more gives 2.25, and 0 or
        // below keeps scale 1.
        int index = Singleton<BottomDataMgr>.Instance.GetStageMoveLevel();
        if (index == 1)
        {
            goldTR.localScale = Vector3.one * 1.25f;
        }
        else if(index == 2)
        {
            goldTR.localScale = Vector3.one * 1.5f;
        }
        else if(index == 3)
        {
            goldTR.localScale = Vector3.one * 1.75f;
        }
        else if(index > 3)
        {
            goldTR.localScale = Vector3.one * 2.25f;
        }
        else
        {
            goldTR.localScale = Vector3.one;
        }
    }
}
