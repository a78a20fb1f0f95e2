/// <summary>
/// The shop is not built here; nothing creates a shop item, so the info view shows nothing.
/// </summary>
public class ShopWindow : BaseWindowWrapper<ShopWindow>
{
    public void OpenInfoView(ShopItemInfo _itemInfo)
    {
    }
}
