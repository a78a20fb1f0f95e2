/*
 * Binds a ShopItemInfo to a clickable item GameObject, shows it on SetData and hides it on
 * ClearData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView
{
    private GameObject itemGo;
    private ShopItemInfo shopItemInfo;
    private Button btnClick;
    public ShopItemView(GameObject _itemGo)
    {
        itemGo = _itemGo;
        btnClick = itemGo.GetComponent<Button>();
        btnClick.onClick.AddListener(OnClick);
    }

    public void SetData(ShopItemInfo itemInfo)
    {
        shopItemInfo = itemInfo;
        itemGo.SetActive(true);
        Refresh();
    }
    public void ClearData()
    {
        shopItemInfo = null;
        itemGo.SetActive(false);
    }

    void Refresh()
    {
    }

    void OnClick()
    {
        // A usable item becomes the shop's selected item, by id; any other state opens the shop
        // window's info view for that item instead.
        if (shopItemInfo.itemState == ShopItemState.CanUse)
        {
            Singleton<ShopMgr>.Instance.UseItemId = shopItemInfo.refShop.ItemId;
        }else
        {
            BaseWindowWrapper<ShopWindow>.Instance.OpenInfoView(shopItemInfo);
        }
    }
}
