/*
 * Static wrappers that pass each key straight to PlayerPrefs. Bools are stored as the ints 1 and
 * 0, and TaskType keys are stored under their member name, so both share the int slots. Any
 * default is returned only when the key has never been set.
 */
using UnityEngine;

/// <summary>
/// Local saves over PlayerPrefs. Sets are not flushed here; PlayerPrefs saves on quit.
/// </summary>
public static class LocalSave
{
    public static bool GetBool(string key, bool def = false)
    {
        // Any nonzero stored int reads as true, so a key written with SetInt(key, 2) also gives
        // true here.
        return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static int GetInt(string key, int def = 0)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Enum keys are stored under their name.
    /// </summary>
    public static int GetInt(TaskType key, int def)
    {
        // TaskType.X and the string "X" name the same entry, so renaming an enum member leaves its
        // saved value behind under the old name.
        return GetInt(key.ToString(), def);
    }

    public static void SetInt(TaskType key, int value)
    {
        SetInt(key.ToString(), value);
    }

    public static float GetFloat(string key, float def)
    {
        return PlayerPrefs.GetFloat(key, def);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void DeleteAll()
    {
        // Clears every PlayerPrefs key, including those written outside this class.
        PlayerPrefs.DeleteAll();
    }
}
