/*
 * Table row for one spin reward, read column by column in LoadByLine and looked up by SpinID
 * through the static cacheMap.
 */
using System.Collections.Generic;

public class RefSpin : RefBase
{
    public static Dictionary<int, RefSpin> cacheMap = new Dictionary<int, RefSpin>();

    public int SpinID;
    public RewardType RewardType;
    public int RewardNum;
    public int Weight;
    public string Des;

    public override string GetFirstKeyName()
    {
        return "SpinID";
    }

    public override void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        base.LoadByLine(_value, _line);

        SpinID = GetInt("SpinID");
        // RewardType is parsed as an enum, and the other numeric columns are read as ints.
        RewardType = (RewardType)GetEnum("RewardType", typeof(RewardType));
        RewardNum = GetInt("RewardNum");
        Weight = GetInt("Weight");
        Des = GetString("Des");
    }

    /// <summary>
    /// A missing key logs an error and returns null, so callers have to check the result.
    /// </summary>
    public static RefSpin GetRef(int itemID)
    {
        RefSpin _ref = null;
        if (cacheMap.TryGetValue(itemID, out _ref))
            return _ref;
        else
        {
            if (_ref == null)
                UnityEngine.Debug.LogError("error RefSpin key:" + itemID);
            return _ref;
        }

    }

}
