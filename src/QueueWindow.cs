/*
 * Lists the upgradable queue stats of the current wait area (capacity, length and customers) as
 * reusable row views, each with an upgrade button. RefreshList rebuilds the rows' data on every
 * opening, while gold, world and queue-info messages only re-read values and button state through
 * RefreshView. Each QueueItemView caches its child controls and sprites and forwards upgrade
 * clicks to its QueueInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 升级窗口
/// </summary>
public class QueueWindow : BaseWindowWrapper<QueueWindow>
{
    private RectTransform transListParent;
    private GridLayoutGroup layoutGroup;
    private GameObject itemPrefab;
    private Button btnClose;

    private List<QueueItemView> itemViewList = new List<QueueItemView>();

    protected override void InitCtrl()
    {
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        layoutGroup = Util.GetChildControl<GridLayoutGroup>(gameObject, "Root/SR/content");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content/queue").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        // The prefab row is a hidden child of the list content; it serves only as the template for
        // cloning.
        itemPrefab.SetActive(false);
    }
    protected override void OnOpen()
    {
        RefreshList();
    }
    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.QueueInfoChange, OnQueueInfoChange);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.QueueInfoChange, OnQueueInfoChange);
    }

    private void OnQueueInfoChange(object[] _objs)
    {
        RefreshView();
    }

    private void OnGoldChange(object[] _objs)
    {
        RefreshView();
    }
    private void OnStationChange(object[] _objs)
    {
        RefreshView();
    }

    private void RefreshList()
    {
        QueueData queueData = Singleton<QueueMgr>.Instance.GetCurWaitData();
        int showCount = QueueMgr.QUEUE_COUNT;
        // The order of this list decides the row order. showCount indexes it directly, so
        // QUEUE_COUNT can be at most three.
        List<QueueInfo> queueList = new List<QueueInfo>() { queueData.capacityInfo, queueData.lengthInfo, queueData.customersInfo};
        for (int i = 0; i < showCount; i++)
        {
            QueueInfo queueInfo = queueList[i];
            QueueItemView itemView = null;
            // Existing row views are reused by index, and new ones are cloned only when the list
            // has grown beyond what already exists.
            if (itemViewList.Count > i)
            {
                itemView = itemViewList[i];
            }
            else
            {
                itemView = new QueueItemView(Object.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemView);
            }
            itemView.SetData(queueInfo);
        }
        // Rows beyond showCount are hidden and their data dropped, rather than destroyed, so they
        // can be reused later.
        for (int i = showCount; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
        // The content height reserves one extra row: for example, 3 rows with a cell height of 150
        // and spacing of 10 give 4 × 160 = 640.
        transListParent.sizeDelta = new Vector2(0, (showCount + 1) * (layoutGroup.cellSize.y + layoutGroup.spacing.y));
    }

    private void RefreshView()
    {
        foreach (var item in itemViewList)
        {
            // Only values and button states are re-read here; the row set and the icons stay as
            // RefreshList left them.
            item.Refresh();
        }
    }
    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<QueueWindow>();
    }
}
/// <summary>
/// Wraps one cloned row: the constructor fetches its controls and loads both button sprites, and
/// SetData/ClearData bind it to a QueueInfo or unbind it.
/// </summary>
public class QueueItemView
{
    private Image imgIcon;
    private Image imgUpgrade;
    private Text txtDes;
    private Text txtValue;
    private Text txtCost;
    private Button btnUpgrade;

    private GameObject itemGO;

    private QueueInfo queueInfo;

    private Sprite spUnlock;
    private Sprite spLock;


    public QueueItemView(GameObject _itemGo)
    {
        itemGO = _itemGo;
        imgIcon = Util.GetChildControl<Image>(itemGO, "imgIcon");
        imgUpgrade = Util.GetChildControl<Image>(itemGO, "btnUpgrade");
        txtDes = Util.GetChildControl<Text>(itemGO, "txtDes");
        txtCost = Util.GetChildControl<Text>(itemGO, "btnUpgrade/txtCost");
        txtValue = Util.GetChildControl<Text>(itemGO, "txtValue");
        btnUpgrade = Util.GetChildControl<Button>(itemGO, "btnUpgrade");

        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnUnlock");
        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnLock");

        // The listener is added once for the life of the view; the view is reused rather than
        // rebuilt, so it is never added twice.
        btnUpgrade.onClick.AddListener(OnBtnUpgradeClick);
    }
    public void SetData(QueueInfo _queueInfo)
    {
        queueInfo = _queueInfo;
        // queueInfo has already been overwritten with null at this point, and the row keeps
        // whatever it showed before.
        if (queueInfo == null)
        {
            Debug.LogErrorFormat("set refit data is null!");
            return;
        }
        ToolMgr.SetSprite(imgIcon, queueInfo.GetIconDes(), "UI");
        txtDes.text = queueInfo.GetTitleDes();
        // The row is activated before Refresh, and it is hidden again only by ClearData.
        itemGO.SetActive(true);
        Refresh();
    }
    public void ClearData()
    {
        queueInfo = null;
        itemGO.SetActive(false);
    }
    public void Refresh()
    {
        // Dereferences queueInfo without a check, so it relies on SetData having bound a value.
        txtValue.text = queueInfo.GetAttributeDes();
        txtCost.text = queueInfo.GetCostDes();
        imgUpgrade.sprite = queueInfo.CanUpgrade()?spUnlock: spLock; ;
        // Turning off the Button component stops it from handling clicks, and the sprite swap
        // shows the locked state.
        btnUpgrade.enabled = queueInfo.CanUpgrade();
    }
    private void OnBtnUpgradeClick()
    {
        // Prevents a click on a row whose data has been cleared.
        if (queueInfo != null)
        {
            queueInfo.TryUpgrade();
        }
    }
}
