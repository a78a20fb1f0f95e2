/// <summary>
/// A Stone stage on Sharpen's timeline whose empty SetEffectTime leaves both times at 0, so
/// CheckShowEffect never changes ShowEffect.
/// </summary>
public class StageStoneInfo : StageSharpenInfo
{
    public StageStoneInfo(int _worldID, int _sortIndex, int _swordIndex, BottomDataInfo _dataInfo) : base(_worldID, _sortIndex, _swordIndex, _dataInfo)
    {
        CurStageType = StageType.Stone;
    }

    protected override void SetEffectTime()
    {
    }
}
