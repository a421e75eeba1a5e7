// Stand-in for the third-party ini parser (IniParser): "key=value" lines with a "; comment" line above each, kept in <persistentDataPath>/<name>.ini.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps string values by key, in the order keys were first set, each with an optional comment; the
/// file under persistentDataPath is read on construction and written by save as "; comment" lines
/// above "key=value" lines.
/// </summary>
public class IniParser
{
    readonly List<string> keys = new List<string>();
    readonly Dictionary<string, string> values = new Dictionary<string, string>();
    readonly Dictionary<string, string> comments = new Dictionary<string, string>();

    /// <summary>Reads the named file if it exists.</summary>
    public IniParser(string name)
    {
        string path = PathOf(name);
        if (!File.Exists(path)) return;
        string comment = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.StartsWith(";")) { comment = line.Substring(1).Trim(); continue; }
            int eq = line.IndexOf('=');
            if (eq <= 0) continue;
            Set(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim(), comment);
            comment = null;
        }
    }

    /// <summary>The value under key, or "" when there is none.</summary>
    public string Get(string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : "";
    }

    public void Set(string key, string value, string comment)
    {
        if (!values.ContainsKey(key)) keys.Add(key);
        values[key] = value;
        comments[key] = comment;
    }

    public void save(string name)
    {
        List<string> lines = new List<string>();
        foreach (string key in keys)
        {
            if (!string.IsNullOrEmpty(comments[key])) lines.Add("; " + comments[key]);
            lines.Add(key + "=" + values[key]);
        }
        File.WriteAllLines(PathOf(name), lines);
    }

    static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".ini");
    }
}
