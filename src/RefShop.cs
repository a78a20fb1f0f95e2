/// <summary>
/// One shop item; ShopItemView reads only ItemId.
/// </summary>
public class RefShop
{
    public int ItemId;
}
