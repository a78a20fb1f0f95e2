/*
 * Shows a Sharpen-style stage. Init takes the first EffectProxy child as the effect object and
 * hides it, and each frame that object's active state follows the stage's ShowEffect. Refresh asks
 * once per Mining phase for the sword to be parented to the hand proxy. The swordParentSent flag
 * that enforces this is cleared on HandUp, SetData, ClearData and ResetParent.
 */
using UnityEngine;

public class StageSharpenItemView : IStageItemView 
{
    /// <summary>
    /// Stays null when there is no EffectProxy child; every use checks for that.
    /// </summary>
    private GameObject effectGO;
    private bool swordParentSent;

    public override void Init()
    {
        base.Init();
        EffectProxy[] proxys = this.gameObject.GetComponentsInChildren<EffectProxy>();
        if (proxys.Length > 0)
        {
            effectGO = proxys[0].gameObject;
        }
        if (effectGO != null)
        {
            effectGO.SetActive(false);
        }
    }

    // 设置数据 重置状态
    public override void SetData(IStageInfo _stageInfo, Transform spawnTR)
    {
        base.SetData(_stageInfo, spawnTR);
        Refresh();
        ShowActive();
        swordParentSent = false;
    }

    public override void ClearData()
    {
        base.ClearData();
        swordParentSent = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (CurStageInfo == null) {
            return;
        }

        if (effectGO != null) {
            Util.SetActiveExten(effectGO, CurStageInfo.ShowEffect);
        }
    }

    public override void Refresh(bool showEffect = false) {
        switch (CurStageInfo.CurAnimState) {
            case StageAnimState.Mining:
                if (!swordParentSent) {
                    Send.SendMsg(SendType.SetSwordParent, CurStageInfo, handSwordProxy.transform);
                    swordParentSent = true;
                }
                break;
            case StageAnimState.HandUp:
                swordParentSent = false;
                break;
        }
    }

    public override void ResetParent()
    {
        swordParentSent = false;
    }
}
