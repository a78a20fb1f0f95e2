/*
 * Binds one upgradeable skin entry to a prefab row of icons, texts, a fill bar and an upgrade
 * button. The constructor resolves every child widget by path once and hooks the button. SetData
 * stores the SkinInfo, loads both sprites and calls Refresh. Refresh hides the inner root while
 * the skin is locked; otherwise it copies level, progress, attribute, fill and upgrade
 * availability from the SkinInfo. ClearData drops the reference and hides the whole row, and a
 * click only forwards to TryUpgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class DollItemView {
    public SkinInfo skinInfo;

    public RectTransform rectRT;
    GameObject itemGO;
    GameObject rootGO;

    Image imgIcon;
    Image imgFill;
    Image imgCharBG;
    Text txtAttribute;

    Text txtLevel;
    Text txtProgress;
    Button btnUpgrade;

    public DollItemView(GameObject _itemGO) {
        itemGO = _itemGO;
        rectRT = itemGO.GetComponent<RectTransform>();
        // rootGO is a child distinct from itemGO: Refresh toggles only this inner root for the
        // locked state, while SetData and ClearData toggle the outer object.
        rootGO = Util.GetChildControl<RectTransform>(itemGO, "root").gameObject;
        imgIcon = Util.GetChildControl<Image>(itemGO, "root/charImaBG/charIma");
        imgFill = Util.GetChildControl<Image>(itemGO, "root/slider/fill");
        imgCharBG = Util.GetChildControl<Image>(itemGO, "root/charImaBG");
        txtAttribute = Util.GetChildControl<Text>(itemGO, "root/coinAdd/coinText");
        txtLevel = Util.GetChildControl<Text>(itemGO, "root/level/coinText");
        txtProgress = Util.GetChildControl<Text>(itemGO, "root/slider/text");
        btnUpgrade = Util.GetChildControl<Button>(itemGO, "root/BtnLevelUp");

        btnUpgrade.onClick.AddListener(OnBtnUpgradeClick);
    }

    public void SetData(SkinInfo _dollInfo) {
        skinInfo = _dollInfo;

        ToolMgr.SetSprite(imgIcon, "char" + skinInfo.CurRefSkin.SkinID, "charIcon");
        ToolMgr.SetSprite(imgCharBG, "charIcon_" + skinInfo.CurRefSkin.Quality, "UI");

        Refresh();
        itemGO.SetActive(true);
    }

    public void ClearData() {
        skinInfo = null;
        itemGO.SetActive(false);
    }

    public void Refresh() {
        // Returns before any text is written, so a locked entry leaves whatever values an earlier
        // skin put in the hidden widgets.
        if (skinInfo.CurDollState == DollState.Lock) {
            rootGO.SetActive(false);
            return;
        }
        else {
            rootGO.SetActive(true);
        }

        txtLevel.text = string.Format(RefLanguage.GetValue("Lv") + "{0}", skinInfo.Level);
        txtProgress.text = skinInfo.GetProgress();
        txtAttribute.text = skinInfo.GetAttribute();
        imgFill.fillAmount = skinInfo.GetFill();
        btnUpgrade.gameObject.SetActive(skinInfo.CanUpgrade());
    }

    void OnBtnUpgradeClick() {
        // Covers clicks that arrive after ClearData has nulled the reference.
        if (skinInfo == null)
            return;
        skinInfo.TryUpgrade();
    }
}
