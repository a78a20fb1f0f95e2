/*
 * Drives one world entry in a list. The constructor finds child widgets by path and wires both
 * buttons. SetData fills the texts from a WorldInfo and shows the item. Refresh toggles widgets by
 * the world's state, and ClearData hides the item. Refresh and the click handlers read worldInfo
 * unchecked, so they need SetData with a non-null value first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class WorldItemView
{
    Image imgIcon;
    Image imgChoose;
    Text txtDes, txtName, txtCost,txtLocked;
    Button btnUnlock, btnChoose;
    GameObject itemGO, unLockGO;
    WorldInfo worldInfo;

    string strUnlock = "FFD7C6FF";
    string strLock = "E5E5E5FF";


    public WorldItemView(GameObject _itemGo)
    {
        itemGO = _itemGo;

        // The icon image and the choose button are both taken from the same btnChoose child.
        imgIcon = Util.GetChildControl<Image>(itemGO, "btnChoose");
        btnChoose = Util.GetChildControl<Button>(itemGO, "btnChoose");
        btnUnlock = Util.GetChildControl<Button>(itemGO, "btnUnlock");

        txtName = Util.GetChildControl<Text>(itemGO, "btnChoose/img/txtName");
        txtCost = Util.GetChildControl<Text>(itemGO, "btnUnlock/txtCost");
        txtLocked = Util.GetChildControl<Text>(itemGO, "lockRoot");
        txtDes = Util.GetChildControl<Text>(itemGO, "unlcokRoot/des/txtDes");

        imgChoose = Util.GetChildControl<Image>(itemGO, "imgChoose");
        unLockGO = Util.GetChildControl<RectTransform>(itemGO, "unlcokRoot").gameObject;

        btnUnlock.onClick.AddListener(OnBtnUnlockClick);
        btnChoose.onClick.AddListener(OnBtnChooseClick);
    }

    public void SetData(WorldInfo _worldInfo)
    {
        worldInfo = _worldInfo;
        // On null, the field is still overwritten and the item keeps its earlier texts and
        // visibility.
        if (worldInfo == null)
        {
            Debug.LogErrorFormat("set stationInfo is null!");
            return;
        }
        txtName.text = RefLanguage.GetValue(worldInfo.GetWorldName());
        txtCost.text = worldInfo.GetCostDes();
        txtLocked.text = worldInfo.GetUnlockDes();
        txtDes.text = worldInfo.GetStationEarnDes();
        itemGO.SetActive(true);
        Refresh();
    }

    public void ClearData()
    {
        worldInfo = null;
        itemGO.SetActive(false);
    }

    public void Refresh()
    {
        ToolMgr.SetSprite(imgIcon, worldInfo.GetIconDes());

        // Each of these widgets is active for one state only: the choose button for Unlock, the
        // lock text for Lock, the highlight for InUse, and the unlock button for CanUnlock.
        btnChoose.enabled = worldInfo.CurWorldState == WorldState.Unlock;
        txtLocked.gameObject.SetActiveExten(worldInfo.CurWorldState == WorldState.Lock);
        imgChoose.gameObject.SetActiveExten(worldInfo.CurWorldState == WorldState.InUse);
        btnUnlock.gameObject.SetActiveExten(worldInfo.CurWorldState == WorldState.CanUnlock);

        // Lock and Unlock show the earnings block. CanUnlock hides it and, when CanUnlock() is
        // false, disables the unlock button and swaps in the btnCollectLock sprite. Any other
        // state, such as InUse, falls through and hides the block.
        if (worldInfo.CurWorldState == WorldState.Lock)
        {
            unLockGO.SetActiveExten(true);
            return;
        }
        else if (worldInfo.CurWorldState == WorldState.Unlock)
        {
            unLockGO.SetActiveExten(true);
            return;
        }
        else if (worldInfo.CurWorldState == WorldState.CanUnlock)
        {
            unLockGO.SetActiveExten(false);
            bool canUnlock = worldInfo.CanUnlock();
            btnUnlock.enabled = canUnlock;

            ToolMgr.SetSprite(btnUnlock.image,canUnlock? "btnCollect" : "btnCollectLock");
            return;
        }
        unLockGO.SetActiveExten(false);
    }

    void OnBtnUnlockClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        // The view does not call Refresh here after the click.
        worldInfo.TryUnlock();
    }

    void OnBtnChooseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        worldInfo.TryChoose();
    }
}
