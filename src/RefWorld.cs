/*
 * Table row for a world, holding its cost columns and a factor, read in LoadByLine and looked up
 * by WorldKey through the static cacheMap.
 */
using System.Collections.Generic;

public class RefWorld : RefBase
{
    public static Dictionary<int, RefWorld> cacheMap = new Dictionary<int, RefWorld>();

    public int WorldKey;
    public float CostNum;
    public int CostUnits;
    public double Factor;

    public override string GetFirstKeyName()
    {
        return "WorldKey";
    }

    public override void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        base.LoadByLine(_value, _line);

        WorldKey = GetInt("WorldKey");
        CostNum = GetFloat("CostNum");
        CostUnits = GetInt("CostUnits");
        // Factor alone is read as a double, through GetDouble.
        Factor = GetDouble("Factor");
    }

    /// <summary>
    /// A missing key logs an error and returns null, so callers have to check the result.
    /// </summary>
    public static RefWorld GetRef(int worldKey)
    {
        RefWorld _ref = null;
        if (cacheMap.TryGetValue(worldKey, out _ref))
            return _ref;
        else
        {
            if (_ref == null)
                UnityEngine.Debug.LogError("error RefWorld key:" + worldKey);
            return _ref;
        }

    }

}
