/// <summary>
/// Stage upgrade for one world. It grows from 1 by 1 per level up to level 29, with base cost 90,
/// saved under BottomStageData plus the world ID. Its label shows the attribute, e.g. level 3 reads
/// x4. Each purchase also sends SetTeachCount for the Bottom teach with 1.
/// </summary>
public class StageDataInfo : BottomDataInfo
{
    /// <summary>
    /// 存储阶段数据属性名
    /// </summary>
    private const string STAGE_DATA = "BottomStageData";


    public StageDataInfo(int _worldID) : base(_worldID) {

    }

    protected override void InitData() {

        defaultAttribute = 1f;
        addAttribute = 1f;
        defaultCost = 90;
        maxLevel = 29;

        StrDes = "Forges";
        desLogName = "Stages";
        DataType = DataType.Stage;

        saveKey = STAGE_DATA;

        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }

    public override string GetAttributeDes() {
        return "x" + GetAttribute();
    }

    public override void Unlock() {
        base.Unlock();

        Send.SendMsg(SendType.SetTeachCount, TeachType.Bottom, 1);
    }
}
