/*
 * Shows a firework effect and dims a scene light to 80% of its starting intensity while the Exp
 * bonus has time left. Init caches the effect root's children and the light's original intensity.
 * StartBattle applies the current bonus state, and BonusTimeChange messages keep it in step, so
 * Init must run first.
 */
using UnityEngine;

/// <summary>
/// 全局效果管理器
/// </summary>
public class EffectMgr : Singleton<EffectMgr>
{
    private GameObject effectRoot;
    private GameObject fireGO;
    private Light light;
    /// <summary>
    /// Captured once in Init and used as the reference, so repeated refreshes never compound the
    /// dimming.
    /// </summary>
    private float lightIntensity;


    public void Init()
    {
        effectRoot = Singleton<ObjectPool>.Instance.Get("Env", "EffectRoot", false);
        fireGO = Util.GetChildControl<Transform>(effectRoot, "FireWork").gameObject;
        light = Util.GetChildControl<Light>(effectRoot, "Light");
        lightIntensity = light.intensity;
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public void StartBattle()
    {
        Refresh(Singleton<BonusMgr>.Instance.GetBonusInfo(BonusType.Exp));
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
    }

    void OnBonusTimeChange(params object[] _objs)
    {
        var bonusInfo = (BonusInfo) _objs[0];
        Refresh(bonusInfo);
    }

    void Refresh(BonusInfo bonusInfo)
    {
        // Refreshes for other bonus types change nothing.
        if (bonusInfo.BonusType == BonusType.Exp)
        {
            var isActive = bonusInfo.BonusTime > 0;
            Util.SetActiveExten(fireGO, isActive);
            if (isActive)
            {
                light.intensity = lightIntensity * 0.8f;
            }
            else
            {
                light.intensity = lightIntensity;
            }
        }
    }
}
