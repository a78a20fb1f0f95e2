public class StageStoneInfo : StageSharpenInfo
{
    public StageStoneInfo(int _worldID, int _sortIndex, int _index, BottomDataInfo _dataInfo) : base(_worldID, _sortIndex, _index, _dataInfo)
    {
        CurStageType = StageType.Stone;
    }

    /// <summary>
    /// Leaves both times at 0, so CheckShowEffect returns early and ShowEffect is never set by it.
    /// </summary>
    protected override void SetEffectTime()
    {
    }
}
