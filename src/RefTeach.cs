/*
 * Table row for one teaching step, read column by column in LoadByLine and looked up by TeachIndex
 * through the static cacheMap.
 */
using System.Collections.Generic;

public class RefTeach : RefBase
{
    public static Dictionary<int, RefTeach> cacheMap = new Dictionary<int, RefTeach>();

    public int TeachIndex;
    public int Condition;
    public float Time;
    public int Level;
    public string Des;
    public TeachType TeachType;


    public override string GetFirstKeyName()
    {
        return "TeachIndex";
    }

    public override void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        // base.LoadByLine stores the row before the named getters below read from it.
        base.LoadByLine(_value, _line);

        TeachIndex = GetInt("TeachIndex");
        Condition = GetInt("Condition");
        // Time is the only float column; the other numeric columns are ints.
        Time = GetFloat("Time");
        Level = GetInt("Level");
        Des = GetString("Des");
        TeachType = (TeachType)GetEnum("TeachType", typeof(TeachType));
    }

    /// <summary>
    /// A missing index logs an error and returns null, so callers have to check the result.
    /// </summary>
    public static RefTeach GetRef(int itemID)
    {
        RefTeach _ref = null;
        if (cacheMap.TryGetValue(itemID, out _ref))
            return _ref;
        else
        {
            if (_ref == null)
                UnityEngine.Debug.LogError("error RefTeach key:" + itemID);
            return _ref;
        }

    }

}
