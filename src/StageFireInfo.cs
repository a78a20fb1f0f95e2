/*
 * A Fire stage keeps StageSharpenInfo's behaviour and sets only its own stage type and the
 * timeline window in which its effect shows.
 */
using UnityEngine;
public class StageFireInfo : StageSharpenInfo
{
    public StageFireInfo(int _worldID, int _sortIndex, int _swordIndex, BottomDataInfo _dataInfo):base(_worldID, _sortIndex, _swordIndex, _dataInfo)
    {
        CurStageType = StageType.Fire;
    }
    
    protected override void SetEffectTime()
    {
        showEffectTime= 4f;
        hideEffectTime = 10.733334f;
    }
}
