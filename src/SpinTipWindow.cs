/*
 * Shows the result of one spin and passes it on when dismissed. SetData stores the SpinInfo and
 * fills the text and icon from its reward data. Either button calls Close, which closes the window
 * and sends RewardSpinResult with the stored refSpin. Close then plays a collect particle for gold
 * or the super variant for diamond, and none for any other reward type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinTipWindow : BaseWindowWrapper<SpinTipWindow> {
    Text txtDes;
    Image imgIcon;

    Button btnSure;
    Button btnClose;

    SpinInfo spinInfo;

    protected override void InitCtrl() {
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/content/txtDes");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
    }

    protected override void OnOpen() {

    }

    protected override void OnClose() {
        base.OnClose();
    }

    protected override void InitMsg() {
        btnSure.onClick.AddListener(OnBtnSureClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg() {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    void OnBtnCloseClick() {
        Close();
    }

    void OnBtnSureClick() {
        Close();
    }

    void Close() {
        // The window is closed before the null check, so a missing SpinInfo still dismisses it;
        // only the message and particle are skipped.
        Singleton<WindowMgr>.Instance.CloseWindow<SpinTipWindow>();
        if (spinInfo == null)
        {
            Debug.LogError("Spin info is null!");
            return;
        }
        Send.SendMsg(SendType.RewardSpinResult, spinInfo.refSpin);
        if (spinInfo.refSpin.RewardType == RewardType.Gold)
        {
            Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.Collect, new Vector3(0, 0, 100));
        }
        else if(spinInfo.refSpin.RewardType == RewardType.Diamond)
        {
            Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.CollectSuper, new Vector3(0, 0, 100));
        }
    }



    public void SetData(SpinInfo _spinInfo) {
        spinInfo = _spinInfo;
        // The description text and the icon sprite both come from this one reward-data lookup.
        RewardData rewardData = _spinInfo.GetRewardData();
        txtDes.text = rewardData.iconDes;
        ToolMgr.SetSprite(imgIcon, rewardData.iconName, "UI");
    }
}
