/*
 * Drives one upgrade button in the bottom panel. The constructor caches the button's child
 * widgets, loads the unlocked and locked background sprites, and hooks the click to an upgrade
 * attempt. SetData binds a BottomDataInfo and fills in its icon and label, and Refresh redraws the
 * value, the cost and whether it can be bought. Visibility is driven from outside: ClearData hides
 * the item, and ShowActive shows it either at once or after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BottomDataItemView
{
    Image imgBG;
    Image imgArrow;
    Image imgIcon;

    Text txtDes;
    Text txtValue;
    Text txtUpgrade;
    Text txtCost;

    Button btnData;

    GameObject itemGo;

    Sprite spUnlock;
    Sprite spLock;

    RectTransform teachRT;

    /// <summary>
    /// The bound record, or null after ClearData. Refresh and SetActive read it without a null
    /// check, so they must only run while data is bound.
    /// </summary>
    BottomDataInfo dataInfo;
    public BottomDataInfo CurDataInfo
    {
        get { return dataInfo; }
    }
    public BottomDataItemView(GameObject _itemGo)
    {
        itemGo = _itemGo;
        btnData = itemGo.GetComponent<Button>();
        // Child paths are relative to the item root. The cost text sits under the upgrade text, so
        // its path is "txtUpgrade/txtCost".
        imgBG = Util.GetChildControl<Image>(itemGo, "imgBG");
        imgArrow = Util.GetChildControl<Image>(itemGo, "imgArrow");
        imgIcon = Util.GetChildControl<Image>(itemGo, "imgIcon");
        txtDes = Util.GetChildControl<Text>(itemGo, "txtDes");
        txtUpgrade = Util.GetChildControl<Text>(itemGo, "txtUpgrade");
        txtCost = Util.GetChildControl<Text>(itemGo, "txtUpgrade/txtCost");
        txtValue = Util.GetChildControl<Text>(itemGo, "txtValue");
        teachRT = Util.GetChildControl<RectTransform>(itemGo, "TeachHand");

        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "bottomUnlock");
        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "bottomLock");

        // The arrow and the tutorial hand start hidden. Only SetActive turns them on.
        Util.SetActiveExten(imgArrow.gameObject, false);
        Util.SetActiveExten(teachRT.gameObject, false);

        btnData.onClick.AddListener(OnBtnDataClick);
    }

    public void SetData(BottomDataInfo _dataInfo)
    {
        dataInfo = _dataInfo;
        // With null the view keeps its old visuals and skips Refresh, which would otherwise
        // dereference the null record.
        if (dataInfo == null)
        {
            return;
        }
        ToolMgr.SetSprite(imgIcon, "icon_" +  dataInfo.StrDes,"UI", false);
        txtDes.text = RefLanguage.GetValue(dataInfo.StrDes);
        // Only the stage item is made visible here. The other items wait for ShowActive, which the
        // panel calls once the bottom tutorial is complete.
        if (_dataInfo.DataType == DataType.Stage)
        {
            Util.SetActiveExten(itemGo, true);
        }

        Refresh();
    }
    public void ClearData()
    {
        dataInfo = null;
        Util.SetActiveExten(itemGo, false);
    }    
    public void ShowActive(bool show)
    {
        // When show is true, the item appears two seconds later through CoDelay. When it is false,
        // the item becomes visible immediately, so false means "no delay", not "hide".
        if (show)
        {
            CoDelegator.Coroutine(CoDelay());
        }
        else
        {
            Util.SetActiveExten(itemGo, true);
        }
    }

    IEnumerator CoDelay()
    {
        yield return new WaitForSeconds(2);
        // The check is repeated after the wait because ClearData may have unbound the item in the
        // meantime.
        Util.SetActiveExten(itemGo, dataInfo != null);
    }
    public void Refresh()
    {
        txtValue.text = dataInfo.GetAttributeDes();
        txtCost.text = dataInfo.GetCostDes();
        SetActive(dataInfo.CanUpgrade());
    }

    void SetActive(bool isActive)
    {
        // An item that can be upgraded gets an enabled button, the unlock background and the
        // arrow. One that cannot is disabled and shows the lock background.
        btnData.enabled = isActive;
        imgBG.sprite = isActive ? spUnlock : spLock;
        Util.SetActiveExten(imgArrow.gameObject, isActive);
        // The tutorial hand is only ever switched on, and only for the stage item.
        if (isActive && dataInfo.DataType == DataType.Stage)
        {
            Util.SetActiveExten(teachRT.gameObject, true);         
        }
    }

    void OnBtnDataClick()
    {
        if (dataInfo != null)
        {
            dataInfo.TryUpgrade();
        }

    }
}
