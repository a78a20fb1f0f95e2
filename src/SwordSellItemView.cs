/*
 * Shows a sword that is queued for sale or being sold, by copying SwordInfoGO's transform onto
 * this object. Init collects children whose names contain "Sword". SetData shows the one at
 * SwordIndex and snaps into place, and OnUpdate keeps following until the SwordInfo's SaveKey is
 * emptied by its ClearData, then deactivates. The public skinID, swordState, saveKey and IsClear
 * fields are refreshed from the bound sword on each update.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwordSellItemView : MonoBehaviour
{
    public string SaveKey { get; private set; } = "";
    public int skinID;
    public SwordState swordState;
    public string saveKey;
    /// <summary>
    /// True whenever no sword is bound.
    /// </summary>
    public bool IsClear = false;
    private List<GameObject> swordGOList = new List<GameObject>();
    public SwordInfo curSwordInfo { get; private set; }
    public CustomerInfo curCustomerInfo { get; private set; }

    public void Init()
    {
        var swordsView = Util.GetChildControl<Transform>(gameObject, "Swords");
        for (int i = 0; i < swordsView.childCount; i++)
        {
            GameObject tempSword = swordsView.GetChild(i).gameObject;
            if (tempSword.name.Contains("Sword"))
            {
                swordGOList.Add(tempSword);
                tempSword.SetActive(false);
            }
        }

    }

    public void SetData(SwordInfo _swordInfo)
    {
        curSwordInfo = _swordInfo;

        SaveKey = curSwordInfo.SaveKey;
        for (int i = 0; i < swordGOList.Count; i++)
        {
            Util.SetActiveExten(swordGOList[i], i == curSwordInfo.SwordIndex);
        }
        SyncPos();
        Util.SetActiveExten(this.gameObject, true);
    }

    /// <summary>
    /// Both key copies are emptied, so the mirrored saveKey matches the cleared state.
    /// </summary>
    public void ClearData()
    {
        curSwordInfo = null;
        curCustomerInfo = null;
        SaveKey = "";
        saveKey = SaveKey;
        Util.SetActiveExten(this.gameObject, false);
    }
    public void OnUpdate()
    {
        IsClear = curSwordInfo == null;

        if (curSwordInfo == null)
        {

        }
        else
        {
            skinID = curSwordInfo.SkinIndex;
            saveKey = SaveKey;
            swordState = curSwordInfo.CurSwordState;
            // An empty key means the SwordInfo was reset by its ClearData, so this view lets go of
            // it.
            if (curSwordInfo.SaveKey == "")
            {
                ClearData();
                return;
            }
            else
            {
                // Set when Sell had no hand to attach to; the view hides instead of following.
                if (curSwordInfo.IsHide)
                {
                    Util.SetActiveExten(this.gameObject, false);
                    return;
                }

                SyncPos();

            }
        }
    }

    /// <summary>
    /// Unlike SwordItemView, this view follows SwordInfoGO in every state, including WaitSell and
    /// Sell.
    /// </summary>
    private void SyncPos()
    {
        if (curSwordInfo == null)
        {
            return;
        }
        transform.position = curSwordInfo.SwordInfoGO.transform.position;
        transform.rotation = curSwordInfo.SwordInfoGO.transform.rotation;

    }
}
