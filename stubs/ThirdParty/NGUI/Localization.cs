// Stand-in for NGUI (third-party Unity asset): Localization. Reads the table "Localization" (CSV:
// KEY,English,Russian,...) from Resources when there is one; a key without a text is returned as is.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static string _language;
    private static List<string> _languages;
    private static Dictionary<string, string[]> _table;

    public static string language
    {
        get
        {
            if (_language == null)
            {
                _language = PlayerPrefs.GetString("Language", "English");
            }
            return _language;
        }
        // Only stores and saves the choice; NGUI's setter also broadcasts OnLocalize so localized
        // widgets update, which nothing does here.
        set
        {
            _language = value;
            PlayerPrefs.SetString("Language", value);
        }
    }

    public static string Get(string key)
    {
        if (key == null)
        {
            return null;
        }
        Load();
        string[] values;
        int column = _languages.IndexOf(language);
        if (column >= 0 && _table.TryGetValue(key, out values) && column < values.Length && values[column].Length > 0)
        {
            return values[column];
        }
        return key;
    }

    private static void Load()
    {
        if (_table != null)
        {
            return;
        }
        _table = new Dictionary<string, string[]>();
        _languages = new List<string>();
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null)
        {
            return;
        }
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0)
        {
            return;
        }
        for (int i = 1; i < rows[0].Count; i++)
        {
            _languages.Add(rows[0][i].Trim());
        }
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row.Count < 2 || row[0].Length == 0)
            {
                continue;
            }
            _table[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
        }
    }

    private static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n')
            {
                row.Add(field.ToString());
                field.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else if (c != '\r')
            {
                field.Append(c);
            }
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
