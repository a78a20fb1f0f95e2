using System.Collections.Generic;

/// <summary>
/// Texts are keyed by their English wording, so a key is its own text; only keys spelt
/// differently from what is shown have an entry.
/// </summary>
public static class RefLanguage
{
    private static readonly Dictionary<string, string> textMap = new Dictionary<string, string>
    {
        { "Unlcok", "Unlock" }
    };

    public static string GetValue(string key)
    {
        if (key == null)
            return "";
        string text;
        return textMap.TryGetValue(key, out text) ? text : key;
    }
}
