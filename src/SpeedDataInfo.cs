/// <summary>
/// Speed upgrade for one world. It grows from 1 by 0.05 per level up to level 30, with base cost
/// 110, saved under BottomSpeedData plus the world ID. Its label shows level plus one, not the
/// attribute.
/// </summary>
public class SpeedDataInfo : BottomDataInfo
{
    /// <summary>
    /// 存储调整速度属性名
    /// </summary>
    private const string SPEED_DATA = "BottomSpeedData";


    public SpeedDataInfo(int _worldID) : base(_worldID) {

    }

    protected override void InitData() {

        defaultAttribute = 1f;
        addAttribute = 0.05f;
        defaultCost = 110;
        maxLevel = 30;

        StrDes = "Speed";
        desLogName = "speed";
        DataType = DataType.Speed;

        saveKey = SPEED_DATA;

        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }

    public override string GetAttributeDes() {
        return "x" + (DataLevel + 1);
    }


}
