/// <summary>
/// A Quench stage: Sharpen's timeline and sword handling with its own type tag and an effect window
/// from 26/12 (about 2.17) to about 13.13.
/// </summary>
public class StageQuenchInfo : StageSharpenInfo
{
    public StageQuenchInfo(int _worldID, int _sortIndex, int _swordIndex, BottomDataInfo _dataInfo) : base(_worldID, _sortIndex, _swordIndex, _dataInfo)
    {
        CurStageType = StageType.Quench;
    }

    protected override void SetEffectTime()
    {
        showEffectTime =  26f/12;
        hideEffectTime = 13.133333f;
    }
}
