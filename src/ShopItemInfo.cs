/// <summary>
/// Pairs a shop table row with its item state and holds no logic.
/// </summary>
public class ShopItemInfo
{
    public RefShop refShop;
    public ShopItemState itemState;
}
