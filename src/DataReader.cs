using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads the text tables under Resources: tab-separated, a header row of field names, then one
/// row per line. Blank lines and lines starting with '#' are skipped.
/// </summary>
public static class DataReader
{
    /// <summary>
    /// A key/value table (the language table): key, tab, text on each line, no header.
    /// </summary>
    public static void LoadTable(string fileName, out Dictionary<string, string> table)
    {
        table = new Dictionary<string, string>();
        foreach (string[] cells in ReadLines(fileName))
        {
            if (cells.Length > 1)
                table[cells[0]] = cells[1];
        }
    }

    /// <summary>
    /// The asset catalogue: name, type, relativePath, version, size, md5. Bundles get their paths
    /// worked out here.
    /// </summary>
    public static List<AssetBase> LoadMainFileData(string fileName)
    {
        List<AssetBase> assets = new List<AssetBase>();
        foreach (Dictionary<string, string> row in LoadRows(fileName))
        {
            AssetsType type = (AssetsType)Enum.Parse(typeof(AssetsType), row["type"]);
            AssetBase asset = type == AssetsType.AssetBundles ? (AssetBase)new BundleAsset() : new LocalAsset();
            asset.Name = row["name"];
            asset.AssetsType = type;
            asset.RelativePath = row["relativePath"];
            asset.Version = int.Parse(row["version"], CultureInfo.InvariantCulture);
            asset.Size = int.Parse(row["size"], CultureInfo.InvariantCulture);
            asset.Md5 = row["md5"];
            if (asset is BundleAsset)
                ((BundleAsset)asset).GetPathName();
            else
                ((LocalAsset)asset).GetPathName();
            assets.Add(asset);
        }
        return assets;
    }

    /// <summary>
    /// One T per row, its public fields filled by the header names. Enums are read by name,
    /// numbers in the invariant culture, bools as 0/1/true/false, a Vector3 as x;y;z. An empty cell
    /// leaves the field as the class sets it, so an empty string stays null.
    /// </summary>
    public static List<T> LoadList<T>(string fileName) where T : new()
    {
        List<T> list = new List<T>();
        foreach (Dictionary<string, string> row in LoadRows(fileName))
        {
            T item = new T();
            foreach (KeyValuePair<string, string> cell in row)
            {
                FieldInfo field = typeof(T).GetField(cell.Key, BindingFlags.Public | BindingFlags.Instance);
                if (field == null || cell.Value.Length == 0)
                    continue;
                field.SetValue(item, Parse(field.FieldType, cell.Value));
            }
            list.Add(item);
        }
        return list;
    }

    private static object Parse(Type type, string text)
    {
        if (type == typeof(string))
            return text;
        if (type.IsEnum)
            return Enum.Parse(type, text);
        if (type == typeof(bool))
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        if (type == typeof(Vector3))
        {
            string[] parts = text.Split(';');
            return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The rows after the header, each as field name to cell text.
    /// </summary>
    public static List<Dictionary<string, string>> LoadRows(string fileName)
    {
        List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        string[] header = null;
        foreach (string[] cells in ReadLines(fileName))
        {
            if (header == null)
            {
                header = cells;
                continue;
            }
            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int i = 0; i < header.Length; i++)
                row[header[i]] = i < cells.Length ? cells[i].Trim() : "";
            rows.Add(row);
        }
        return rows;
    }

    private static List<string[]> ReadLines(string fileName)
    {
        List<string[]> lines = new List<string[]>();
        TextAsset textAsset = Resources.Load(fileName) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("Missing table " + fileName);
            return lines;
        }
        foreach (string line in textAsset.text.Split('\n'))
        {
            string text = line.TrimEnd('\r');
            if (text.Trim().Length == 0 || text.StartsWith("#"))
                continue;
            lines.Add(text.Split('\t'));
        }
        return lines;
    }
}
