using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One row of a data table. LoadByLine keeps the row, and the Get* helpers read its columns as
/// invariant-culture numbers or enum names.
/// </summary>
public class RefBase
{
    private Dictionary<string, string> m_row;

    /// <summary>
    /// Each table overrides this with the column that keys its cacheMap.
    /// </summary>
    public virtual string GetFirstKeyName()
    {
        return "";
    }

    public virtual void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        m_row = _value;
    }

    protected string GetString(string _key)
    {
        return m_row[_key];
    }

    protected int GetInt(string _key)
    {
        return int.Parse(GetString(_key), CultureInfo.InvariantCulture);
    }

    protected float GetFloat(string _key)
    {
        return float.Parse(GetString(_key), CultureInfo.InvariantCulture);
    }

    protected double GetDouble(string _key)
    {
        return double.Parse(GetString(_key), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The cell holds the member's name (or its number).
    /// </summary>
    protected object GetEnum(string _key, Type _enumType)
    {
        return Enum.Parse(_enumType, GetString(_key));
    }
}
