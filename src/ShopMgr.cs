public class ShopMgr : Singleton<ShopMgr>
{
    /// <summary>
    /// The item in use, by RefShop.ItemId.
    /// </summary>
    public int UseItemId { get; set; }
}
