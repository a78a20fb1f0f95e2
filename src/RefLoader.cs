/*
 * LoadAll loads five tables, one after another. For each table, Load reads the TextAsset and
 * splits it into lines and cells. It pairs each cell with the header's column name and gives that
 * row to a new T through LoadByLine. The item is then stored under the integer parsed from the
 * column that its GetFirstKeyName returns.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Fills every table's cacheMap from its tab-separated text in Resources (first row the column
/// names). Rows stay in file order, which the managers rely on.
/// </summary>
public static class RefLoader
{
    public static void LoadAll()
    {
        Load("RefRefit", RefRefit.cacheMap);
        Load("RefSkin", RefSkin.cacheMap);
        Load("RefSpin", RefSpin.cacheMap);
        Load("RefTeach", RefTeach.cacheMap);
        Load("RefWorld", RefWorld.cacheMap);
    }

    static void Load<T>(string _name, Dictionary<int, T> _map) where T : RefBase, new()
    {
        // Clearing first makes a second LoadAll replace the rows rather than merge them. A missing
        // table leaves its map empty.
        _map.Clear();
        TextAsset textAsset = Resources.Load<TextAsset>(_name);
        if (textAsset == null)
        {
            Debug.LogError("error table not found:" + _name);
            return;
        }

        string[] lines = textAsset.text.Split('\n');
        string[] names = lines[0].TrimEnd('\r').Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            // Trimming '\r' lets files with CRLF line ends load the same as LF ones.
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0)
                continue;

            string[] cells = line.Split('\t');
            Dictionary<string, string> row = new Dictionary<string, string>();
            // A short row leaves its trailing columns absent, so RefBase.GetString on them throws.
            // Cells beyond the header are dropped.
            for (int j = 0; j < names.Length && j < cells.Length; j++)
            {
                row[names[j]] = cells[j];
            }

            T item = new T();
            item.LoadByLine(row, i);
            // A duplicate key overwrites the earlier row. A non-integer key throws out of LoadAll,
            // so any table after this one stays unloaded.
            _map[int.Parse(row[item.GetFirstKeyName()], CultureInfo.InvariantCulture)] = item;
        }
    }
}
