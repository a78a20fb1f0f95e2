using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers: sprites, colours, weighted random picks and time texts.
/// </summary>
public static class ToolMgr
{
    public static void SetSprite(Image img, string spriteName, string atlasName = "UI", bool setNativeSize = false)
    {
        img.sprite = Singleton<LocalAssetMgr>.Instance.Load_UISprite(atlasName, spriteName);
        if (setNativeSize)
        {
            img.SetNativeSize();
        }
    }

    public static void SetSprite(SpriteRenderer sr, string spriteName, string atlasName)
    {
        sr.sprite = Singleton<LocalAssetMgr>.Instance.Load_UISprite(atlasName, spriteName);
    }

    /// <summary>
    /// "RRGGBBAA" without '#', e.g. "FFC700FF".
    /// </summary>
    public static Color HexToColor(string hex)
    {
        return new Color(HexByte(hex, 0), HexByte(hex, 2), HexByte(hex, 4), HexByte(hex, 6));
    }

    static float HexByte(string hex, int start)
    {
        return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
    }

    public static double Pow(double x, int n)
    {
        return Math.Pow(x, n);
    }

    /// <summary>
    /// A random index picked by weight, or -1 when the weights add up to 0.
    /// </summary>
    public static int Probability(List<int> weights)
    {
        int total = 0;
        foreach (int weight in weights)
        {
            total += weight;
        }
        if (total <= 0)
        {
            return -1;
        }
        int value = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Count; i++)
        {
            value -= weights[i];
            if (value < 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// "mm:ss", whole seconds.
    /// </summary>
    public static string FormatTime(float seconds)
    {
        int total = (int)seconds;
        return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
    }

    /// <summary>
    /// "hh:mm:ss", whole seconds.
    /// </summary>
    public static string Format3LengthTime(float seconds)
    {
        int total = (int)seconds;
        return (total / 3600).ToString("00") + ":" + FormatTime(total % 3600);
    }
}
