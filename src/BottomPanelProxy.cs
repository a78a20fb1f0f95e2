/*
 * Owns the bottom upgrade bar and the flying bonus button inside it. Init caches the template item
 * and the list parent and must run before OnOpen. OnOpen builds one BottomDataItemView per entry
 * (speed, price, stage), applies the tutorial visibility state and subscribes to game messages.
 * OnClose removes the same subscriptions. Gold and bottom-data changes only redraw the existing
 * items, while a world change rebinds them to the current world's data.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BottomPanelProxy : MonoBehaviour
{
    FlyBonusProxy flyBonusProxy;
    GameObject itemPrefab;
    RectTransform transListParent;
    TeachInfo teachBottomInfo;
    /// <summary>
    /// Item views are kept for reuse across refreshes, and index i always shows the i-th data
    /// entry.
    /// </summary>
    List<BottomDataItemView> itemViewList = new List<BottomDataItemView>();
    /// <summary>
    /// Local-save key that records that the delayed first reveal has already happened.
    /// </summary>
    const string DELAY_SHOW = "Delay_Show";
    public void Init()
    {
        flyBonusProxy = Util.GetChildControl<FlyBonusProxy>(gameObject, "btnFlyBonus");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "content/btnBottom").gameObject;
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "content");
        teachBottomInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachType.Bottom);

        flyBonusProxy.Init();
        // The template child is hidden so that only its clones appear in the list.
        itemPrefab.SetActive(false);
    }
    public void OnOpen()
    {
        RefreshList();
        RefreshTeach();

        flyBonusProxy.OnOpen();
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.RefreshTeach, OnRefreshTeach);
        Send.RegisterMsg(SendType.TeachComplete, OnTeachComplete);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }

    public void OnClose()
    {
        flyBonusProxy.OnClose();
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.RefreshTeach, OnRefreshTeach);
        Send.UnregisterMsg(SendType.TeachComplete, OnTeachComplete);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }

    #region Message
    void OnRefreshTeach(object[] _objs)
    {
        RefreshTeach();
    }
    void OnTeachComplete(object[] _objs)
    {
        RefreshTeach();
    }
    void OnGoldChange(object[] _objs)
    {
        RefreshView();
    }
    void OnWorldChange(object[] _objs)
    {
        RefreshList();
    }
    void OnBottomDataChange(object[] _objs)
    {
        RefreshView();
    }

    void OnShowFlyBonus(object[] _objs)
    {
        flyBonusProxy.ShowFly();
    }
    #endregion

    #region Public/Private function
    void RefreshTeach()
    {
        // Runs only once the bottom tutorial is complete. The first time, every item is revealed
        // after the two-second delay and the flag is saved. On later calls the flag is set,
        // ShowActive(false) is passed, and the items appear at once. With no items the flag stays
        // unsaved.
        if (teachBottomInfo.IsComplete())
        {
            bool _delayShow = false;
            foreach (var _item in itemViewList)
            {
                _delayShow = !LocalSave.GetBool(DELAY_SHOW, false);
                _item.ShowActive(_delayShow);
            }
            if (_delayShow)
            {
                LocalSave.SetBool(DELAY_SHOW,true);
            }
        }
    }
    void RefreshView()
    {
        foreach (var _item in itemViewList)
        {
            _item.Refresh();
        }
    }
    void RefreshList()
    {
        // BOTTOM_DATA_COUNT indexes the three-entry list below, so it must not exceed 3.
        int _btnNum = BottomDataMgr.BOTTOM_DATA_COUNT;
        BottomDatas _data = Singleton<BottomDataMgr>.Instance.GetCurDatas();
        List<BottomDataInfo> _datas = new List<BottomDataInfo>()
        {
            _data.speedData,
            _data.priceData,
            _data.stageData
        };
        for (int i = 0; i < _btnNum; i++)
        {
            BottomDataInfo _info = _datas[i];
            BottomDataItemView _item = null;
            // An existing view is reused; otherwise a clone of the hidden template is made under
            // the content parent, keeping its local layout.
            if (itemViewList.Count > i)
            {
                _item = itemViewList[i];
            }
            else
            {
                GameObject _itemGo = Instantiate(itemPrefab, transListParent, false);
                _item = new BottomDataItemView(_itemGo);
                itemViewList.Add(_item);
            }
            _item.SetData(_info);
        }

        // Any views beyond the current count are unbound and hidden rather than destroyed.
        for (int i = _btnNum; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
    }
    #endregion
}
