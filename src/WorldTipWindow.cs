/*
 * Offers the world gold reward and shows how far the next world is from unlocking. OnOpen fetches
 * the reward once into rewardNum, so the sure button credits exactly the amount shown and then
 * closes the window.
 */
using UnityEngine.UI;

public class WorldTipWindow : BaseWindowWrapper<WorldTipWindow> {
    private Button btnSure;
    private Text txtGold;
    private Text txtDes;
    BigNumber rewardNum;

    protected override void InitCtrl()
    {
        btnSure = Util.GetChildControl<Button>(this.gameObject, "Root/btnSure");
        txtGold = Util.GetChildControl<Text>(this.gameObject, "Root/img/gold/txtGold");
        txtDes = Util.GetChildControl<Text>(this.gameObject, "Root/img/txtDes");
    }

    protected override void OnOpen()
    {
        rewardNum = Singleton<WorldMgr>.Instance.GetWorldRewardGold();
        txtGold.text = rewardNum.ToRoundString();

        // Progress always comes from worldInfoList[1], so the list needs at least two worlds.
        var unlockProgress = Singleton<WorldMgr>.Instance.worldInfoList[1].GetUnlockProgress();
        // Scaled to a whole percent: 0.456 becomes 45.6 and is formatted as "46".
        string progress = (unlockProgress * 100).ToString("0");
        txtDes.text = string.Format(RefLanguage.GetValue("Unlock the next world progress {0}%"), progress);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }

    void OnBtnSureClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<CurrencyMgr>.Instance.AddGold(rewardNum, GoldType.Gold);
        Singleton<WindowMgr>.Instance.CloseWindow<WorldTipWindow>();
    }
}
