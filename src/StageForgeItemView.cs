/*
 * Renders a StageForgeInfo on top of the base stage view. Init also finds the rock animator, pick
 * and hammer tools, hit effect anchor, sword moulds and fire EffectProxy objects, and hides them.
 * SetData casts the info to StageForgeInfo, shows or hides the rock, selects the mould, applies
 * Refresh and activates the object. Each OnUpdate poses the rock from GetRockAnimTime, switches
 * its visibility with IsShowRock, and lights the fire effect matching ShowEffectIndex. Refresh
 * reacts to the current state by swapping pick and hammer and sending SetSwordParent with the hand
 * anchor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageForgeItemView : IStageItemView
{
    private Animator rockAnimator;
    private GameObject pickGO;
    private GameObject hammerGO;
    private Transform HitEffect;
    private StageForgeInfo itemInfo;
    private List<GameObject> MouldList = new List<GameObject>();
    private List<EffectProxy> fireEffectList = new List<EffectProxy>();

    public override void Init()
    {
        base.Init();
        rockAnimator = Util.GetChildControl<Animator>(gameObject, "Rock");
        pickGO = Util.GetChildControl<Transform>(gameObject, "Tool/pick").gameObject;
        hammerGO = Util.GetChildControl<Transform>(gameObject, "Tool/hammer").gameObject;
        HitEffect = Util.GetChildControl<Transform>(gameObject, "HitEffect");
        Util.SetActiveExten(rockAnimator.gameObject, false);

        fireEffectList = gameObject.GetComponentsInChildren<EffectProxy>().ToList();
        foreach (var effect in fireEffectList)
        {
            Util.SetActiveExten(effect.gameObject, false);
        }
    }

    public override void SetData(IStageInfo _stageInfo, Transform spawnTR)
    {
        base.SetData(_stageInfo,spawnTR);
        // The cast requires forge info; any other IStageInfo type throws here.
        itemInfo = (StageForgeInfo)CurStageInfo;
        Util.SetActiveExten(rockAnimator.gameObject, itemInfo.IsShowRock());
        // SwordIndex selects a mould by its position in MouldList: 0 shows the first Sword child.
        SetShowMould(itemInfo.SwordIndex);
        // Refresh runs before ShowActive, so the tools already match the state when the object
        // appears.
        Refresh(itemInfo.ShowEffect);
        ShowActive();
    }

    protected override void InitData()
    {
        base.InitData();
        // Moulds are the direct children of this bone whose names contain "Sword", and each starts
        // inactive.
        Transform trans = Util.GetChildControl<Transform>(gameObject, "platform/Dummy001/Bone003/Sword0_0");

        for (int i = 0; i < trans.childCount; i++)
        {
            GameObject go = trans.GetChild(i).gameObject;
            if (go.name.Contains("Sword"))
            {
                go.SetActive(false);
                MouldList.Add(go);
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        
        SetFireEffect();
    }

    private void SetShowMould(int index)
    {
        for (int i = 0; i < MouldList.Count; i++)
        {
            Util.SetActiveExten(MouldList[i], index == i);
        }
    }

    protected override void UpdateAnim()
    {
        base.UpdateAnim();
        // The rock is posed while it is shown and hidden once time passes HIT_CLEAR_TIME. It
        // reappears when time wraps back into the rock span.
        if (rockAnimator.gameObject.activeSelf)
        {
            rockAnimator.Play("Rock", -1, itemInfo.GetRockAnimTime());
            if (!itemInfo.IsShowRock())
            {
                Util.SetActiveExten(rockAnimator.gameObject, false);
                return;
            }
        }
        else if (itemInfo.IsShowRock())
        {
            Util.SetActiveExten(rockAnimator.gameObject, true);
        }
    }

    public override void Refresh(bool showEffect = false)
    {
        // States without their own action leave the tools as they were. Mining and WaitForge show
        // the pick, while the sword and hand-up states show the hammer.
        switch (CurStageInfo.CurAnimState)
        {
            case StageAnimState.None:
                break;
            case StageAnimState.Mining:
                SetTool(true);
                break;
            case StageAnimState.Pick1:
                break;
            case StageAnimState.Rock1:
                break;
            case StageAnimState.Pick2:
                break;
            case StageAnimState.Rock2:
                break;
            case StageAnimState.Pick3:
                break;
            case StageAnimState.Rock3:
                break;
            case StageAnimState.MoveRock:
                break;
            case StageAnimState.WaitForge:
                SetTool(true);
                break;
            case StageAnimState.GetSword:
                // The sword is parented to the hand anchor that the base InitData found.
                Send.SendMsg(SendType.SetSwordParent, CurStageInfo, handSwordProxy.transform);
                SetTool(false);
                break;
            case StageAnimState.PutSowrd:
                Send.SendMsg(SendType.SetSwordParent, CurStageInfo, handSwordProxy.transform);
                SetTool(false);
                break;
            case StageAnimState.Manual1:
                break;
            case StageAnimState.Hit1:
                break;
            case StageAnimState.Manual2:
                break;
            case StageAnimState.Hit2:
                break;
            case StageAnimState.Manual3:
                break;
            case StageAnimState.Hit3:
                break;
            case StageAnimState.CompleteSword:
                Send.SendMsg(SendType.SetSwordParent, CurStageInfo, handSwordProxy.transform);
                SetTool(false);
                break;
            case StageAnimState.HandUp:
                SetTool(false);
                break;
            default:
                break;
        }
    }

    public void ShowHitEffect()
    {
        // The forge particle spawns at the HitEffect anchor with zero local offset.
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.FxForge, HitEffect, Vector3.zero);
    }

    /// <summary>
    /// Pick and hammer are always mutually exclusive.
    /// </summary>
    private void SetTool(bool isMining)
    {
        Util.SetActiveExten(pickGO, isMining);
        Util.SetActiveExten(hammerGO, !isMining);
    }

    private void SetFireEffect()
    {
        if (CurStageInfo == null) return;
        if (CurStageInfo.ShowEffect)
        {
            for (int i = 0; i < fireEffectList.Count; i++)
            {
                // Only the effect at ShowEffectIndex is shown: index 1 lights the second
                // EffectProxy in child order. An index outside the list hides every effect.
                Util.SetActiveExten(fireEffectList[i].gameObject, i == CurStageInfo.ShowEffectIndex);
            }
        }
        else
        {
            for (int i = 0; i < fireEffectList.Count; i++)
            {
                Util.SetActiveExten(fireEffectList[i].gameObject,false);
            }
        }


    }
    
}
