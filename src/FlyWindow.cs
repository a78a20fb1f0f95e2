/*
 * Result popup for the fly bonus. SetData stores the amount and shows it, and the sure button
 * plays sounds, sends CollectFlyBonus with that same BigNumber and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyWindow : BaseWindowWrapper<FlyWindow>
{
    private Button btnSure;
    private Text txtGold;
    /// <summary>
    /// Set only by SetData and sent unchanged on confirm, so SetData must run before the button is
    /// pressed.
    /// </summary>
    private BigNumber showNum;


    protected override void InitCtrl()
    {
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
    }

    protected override void OnOpen()
    {

    }

    public void SetData(BigNumber num)
    {
        showNum = num;
        // Shows the ToRoundString form with a leading plus sign.
        txtGold.text = string.Format("+{0}", showNum.ToRoundString());
    }

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }

    private void OnBtnSureClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Collect);
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Send.SendMsg(SendType.CollectFlyBonus, showNum);
        Singleton<WindowMgr>.Instance.CloseWindow<FlyWindow>();
    }
}
