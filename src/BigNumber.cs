using System;
using System.Globalization;

/// <summary>
/// Large amount of money, backed by a double. A unit is a power of 1000 (K, M, B, T, aa, ab...).
/// Times and SetNumber change this object; the operators return new ones.
/// </summary>
public class BigNumber
{
    private const double UNIT = 1000;
    private static readonly string[] UNIT_NAMES = { "", "K", "M", "B", "T" };

    private double m_value;

    /// <summary>
    /// The exact amount, for saving and for sums that need a plain number.
    /// </summary>
    public double Value
    {
        get { return m_value; }
    }

    public BigNumber()
    {
    }

    public BigNumber(double value)
    {
        m_value = value;
    }

    public BigNumber(double num, int units)
    {
        m_value = ToValue(num, units);
    }

    public BigNumber(BigNumber other)
    {
        m_value = other.m_value;
    }

    /// <summary>
    /// Null or empty is 0.
    /// </summary>
    public BigNumber(string num) : this(num, 0)
    {
    }

    public BigNumber(string num, int units)
    {
        m_value = string.IsNullOrEmpty(num) ? 0 : ToValue(double.Parse(num, CultureInfo.InvariantCulture), units);
    }

    static double ToValue(double num, int units)
    {
        return num * Math.Pow(UNIT, units);
    }

    public BigNumber Times(double mul)
    {
        m_value *= mul;
        return this;
    }

    public BigNumber SetNumber(BigNumber other)
    {
        m_value = other.m_value;
        return this;
    }

    public BigNumber SetNumber(double num, int units)
    {
        m_value = ToValue(num, units);
        return this;
    }

    /// <summary>
    /// True when this is greater than or equal to other.
    /// </summary>
    public bool IsBiggerThan(BigNumber other)
    {
        return m_value >= other.m_value;
    }

    /// <summary>
    /// True when this is strictly greater than other.
    /// </summary>
    public bool IsBiggerAndNotEquals(BigNumber other)
    {
        return m_value > other.m_value;
    }

    public static BigNumber operator +(BigNumber a, BigNumber b)
    {
        return new BigNumber(a.m_value + b.m_value);
    }

    public static BigNumber operator -(BigNumber a, BigNumber b)
    {
        return new BigNumber(a.m_value - b.m_value);
    }

    public static BigNumber operator *(BigNumber a, double mul)
    {
        return new BigNumber(a.m_value * mul);
    }

    public static bool operator >(BigNumber a, BigNumber b)
    {
        return a.m_value > b.m_value;
    }

    public static bool operator <(BigNumber a, BigNumber b)
    {
        return a.m_value < b.m_value;
    }

    public static bool operator >=(BigNumber a, BigNumber b)
    {
        return a.m_value >= b.m_value;
    }

    public static bool operator <=(BigNumber a, BigNumber b)
    {
        return a.m_value <= b.m_value;
    }

    public string ToRoundString()
    {
        return ToString();
    }

    public string To3LengthString()
    {
        return ToString();
    }

    /// <summary>
    /// Below 1000 the whole number ("999"); above, 3 significant digits and the unit ("1.25K",
    /// "12.5K", "125K", "1.00M"). Digits are cut, not rounded, so a shown amount is never more
    /// than the real one.
    /// </summary>
    public override string ToString()
    {
        // The tiny margin keeps float noise such as 999.99999 from showing as 999.
        double num = Math.Abs(m_value) * (1 + 1e-9);
        int units = 0;
        while (num >= UNIT)
        {
            num /= UNIT;
            units++;
        }
        int decimals = units == 0 || num >= 100 ? 0 : num >= 10 ? 1 : 2;
        double scale = Math.Pow(10, decimals);
        num = Math.Floor(num * scale) / scale;
        string sign = m_value < 0 && num > 0 ? "-" : "";
        return sign + num.ToString("F" + decimals, CultureInfo.InvariantCulture) + GetUnitName(units);
    }

    /// <summary>
    /// "", K, M, B, T, then two letters: aa, ab ... az, ba ...
    /// </summary>
    static string GetUnitName(int units)
    {
        if (units < UNIT_NAMES.Length)
        {
            return UNIT_NAMES[units];
        }
        int index = units - UNIT_NAMES.Length;
        return "" + (char)('a' + index / 26) + (char)('a' + index % 26);
    }
}
