/*
 * Binds one upgrade entry (a RefitInfo) to a row of UI. SetData fills the icon and title once,
 * shows the row and then calls Refresh, which redraws the value, cost and upgrade button.
 * ClearData hides the row. A click on the upgrade button asks the RefitInfo to upgrade and then
 * shows an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefitUIItemView
{
    private Image imgIcon;
    private Image imgUpgrade;
    private Text txtDes;
    private Text txtValue;
    private Text txtCost;
    private Button btnUpgrade;

    private GameObject itemGO;
    private RefitInfo refitInfo;

    private Sprite spUnlock;
    private Sprite spLock;

    public RefitUIItemView(GameObject _itemGo)
    {
        itemGO = _itemGo;

        imgIcon = Util.GetChildControl<Image>(itemGO, "imgIcon");
        // imgUpgrade and btnUpgrade sit on the same child, so the sprite swap in Refresh restyles
        // the button itself.
        imgUpgrade = Util.GetChildControl<Image>(itemGO, "btnUpgrade");
        txtDes = Util.GetChildControl<Text>(itemGO, "txtDes");
        txtCost = Util.GetChildControl<Text>(itemGO, "btnUpgrade/txtCost");
        txtValue = Util.GetChildControl<Text>(itemGO, "txtValue");
        btnUpgrade = Util.GetChildControl<Button>(itemGO, "btnUpgrade");
        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnUnlock");
        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnLock");
        btnUpgrade.onClick.AddListener(OnBtnUpgradeClick);
    }

    public void SetData(RefitInfo _refitInfo)
    {
        refitInfo = _refitInfo;
        // A null entry is logged and the row keeps whatever active state it had, with refitInfo
        // now null.
        if (refitInfo == null)
        {
            Debug.LogErrorFormat("set refit data is null!");
            return;
        }
        
        ToolMgr.SetSprite(imgIcon, refitInfo.GetIconDes(), "UI", false);
        txtDes.text = RefLanguage.GetValue(refitInfo.GetTitleDes());
        itemGO.SetActive(true);
        Refresh();
    }
    public void ClearData()
    {
        refitInfo = null;
        itemGO.SetActive(false);
    }

    public void Refresh()
    {
        txtValue.text = refitInfo.GetAttributeDes();
        txtCost.text = refitInfo.GetCostDes();

        imgUpgrade.sprite = refitInfo.CanUpgrade() ? spUnlock : spLock;
        // Disabling the Button component stops click handling, so clicks are ignored while
        // CanUpgrade was false at the last Refresh.
        btnUpgrade.enabled = refitInfo.CanUpgrade();
    }

    void OnBtnUpgradeClick()
    {
        if(refitInfo!= null)
        {
            Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
            // No Refresh follows here, so the labels and button keep their old state until Refresh
            // is called again.
            refitInfo.TryUpgrade();
            Singleton<AdManager>.Instance.ShowInterstitial();
        }
    }
}
