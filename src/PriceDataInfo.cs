/// <summary>
/// Price upgrade for one world. It grows from 1 by 12 per level up to level 30, with base cost 120,
/// saved under BottomPriceData plus the world ID. Its label shows level plus one, so level 2 reads
/// x3.
/// </summary>
public class PriceDataInfo : BottomDataInfo
{
    /// <summary>
    /// 存储调整价格属性名
    /// </summary>
    private const string PRICE_DATA = "BottomPriceData";


    public PriceDataInfo(int _worldID) : base(_worldID) {

    }

    protected override void InitData() {

        defaultAttribute = 1f;
        addAttribute = 12f;
        defaultCost = 120;
        maxLevel = 30;

        StrDes = "Price";
        desLogName = "price";
        DataType = DataType.Price;

        saveKey = PRICE_DATA;

        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }

    public override string GetAttributeDes() {
        return "x" + (DataLevel + 1);
    }
}
