/*
 * One wedge of the spin wheel. It rotates its prefab by its index times SpinMgr.SINGLE_AREA_ANGLE
 * and shows the reward count and icon of its SpinInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinView {
    public SpinInfo spinInfo;
    Text txtCount;
    Image imgIcon;

    GameObject itemGo;

    public SpinView(GameObject _itemGo, int index) {
        itemGo = _itemGo;

        txtCount = Util.GetChildControl<Text>(itemGo, "txtCount");
        imgIcon = Util.GetChildControl<Image>(itemGo, "imgIcon");

        ResetAngle(index);
    }

    public void SetData(SpinInfo _spinInfo) {
        spinInfo = _spinInfo;

        // Gold entries show the amount from SpinMgr rather than refSpin.RewardNum.
        if (spinInfo.refSpin.RewardType == RewardType.Gold)
            txtCount.text = "x" + Singleton<SpinMgr>.Instance.GetSpinGoldNum().To3LengthString();
        else
            txtCount.text = string.Format("x{0}", spinInfo.refSpin.RewardNum);

        string iconName = spinInfo.GetRewardData().iconName;
        ToolMgr.SetSprite(imgIcon, iconName, "UI");
        imgIcon.SetNativeSize();
    }

    public void Refresh(int index) {
        ResetAngle(index);
    }

    void ResetAngle(int index) {
        // The angle is negative, so wedges go clockwise: with a slice angle of 45, index 2 sits at
        // -90 degrees.
        itemGo.transform.localEulerAngles = new Vector3(0, 0, -SpinMgr.SINGLE_AREA_ANGLE * index);
    }

    public void ClearData() {

    }
}
