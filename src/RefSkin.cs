/*
 * Table row for a skin. LoadByLine reads each column through the RefBase getters, and GetRef looks
 * rows up by SkinID in the static cacheMap, logging an error and returning null when the key is
 * absent.
 */
using System.Collections.Generic;

public class RefSkin : RefBase
{
    /// <summary>
    /// Shared by all rows. Nothing in this class adds to it; GetRef only reads it.
    /// </summary>
    public static Dictionary<int, RefSkin> cacheMap = new Dictionary<int, RefSkin>();

    public int SkinID;
    public string Skin;
    public SkinType DollType;
    public float DefaultValue;
    public float Grow;
    public int Prob;
    public SkinQuality Quality;

    public override string GetFirstKeyName()
    {
        return "SkinID";
    }

    public override void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        // The getters take only a column name, so they read the row stored by base.LoadByLine,
        // which has to run first.
        base.LoadByLine(_value, _line);

        SkinID = GetInt("SkinID");
        // The column is named SkinType, but its value is stored in DollType.
        DollType = (SkinType)GetEnum("SkinType", typeof(SkinType));
        Skin = GetString("Skin");
        DefaultValue = GetFloat("DefaultValue");
        Grow = GetFloat("Grow");
        Prob = GetInt("Prob");
        // Enum columns are parsed against the given type and cast back.
        Quality = (SkinQuality)GetEnum("Quality", typeof(SkinQuality));
    }

    public static RefSkin GetRef(int itemID)
    {
        RefSkin _ref = null;
        if (cacheMap.TryGetValue(itemID, out _ref))
            return _ref;
        else
        {
            if (_ref == null)
                UnityEngine.Debug.LogError("error RefSkin key:" + itemID);
            return _ref;
        }

    }

}
