// Stand-in for Easy Save 2 (ES2Writer / ES2Reader): a small tagged key/value file under
// Application.persistentDataPath, one "tag<TAB>value" line a tag, for the types the game writes
// (values, arrays, 2-D arrays, lists, dictionaries). The format is private to this stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

static class ES2File
{
    public static string PathOf(string name) => Path.Combine(UnityEngine.Application.persistentDataPath, name);

    public static string Encode<T>(T value) =>
        Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");

    public static T Decode<T>(string text) =>
        (T)Convert.ChangeType(Uri.UnescapeDataString(text), typeof(T), CultureInfo.InvariantCulture);

    public static string[] Items(string text) => text.Length == 0 ? new string[0] : text.Split(',');
}

public class ES2Writer : IDisposable
{
    readonly string path;
    readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    ES2Writer(string path) { this.path = path; }

    public static ES2Writer Create(string name) => new ES2Writer(ES2File.PathOf(name));

    public void Write<T>(T value, string tag) => tags[tag] = ES2File.Encode(value);

    public void Write<T>(T[] value, string tag) => tags[tag] = string.Join(",", value.Select(ES2File.Encode));

    public void Write<T>(List<T> value, string tag) => Write(value.ToArray(), tag);

    public void Write<T>(T[,] value, string tag)
    {
        var items = new List<string>();
        for (int i = 0; i < value.GetLength(0); i++)
            for (int j = 0; j < value.GetLength(1); j++)
                items.Add(ES2File.Encode(value[i, j]));
        tags[tag] = value.GetLength(0) + "x" + value.GetLength(1) + ":" + string.Join(",", items);
    }

    public void Write<TKey, TValue>(Dictionary<TKey, TValue> value, string tag) =>
        tags[tag] = string.Join(",", value.Select(p => ES2File.Encode(p.Key) + ":" + ES2File.Encode(p.Value)));

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, tags.Select(p => p.Key + "\t" + p.Value));
    }

    /// <summary>
    /// Dispose is empty in this stub, unlike Easy Save's writer, which releases its stream; here
    /// only Save touches the file.
    /// </summary>
    public void Dispose() { }
}

public class ES2Reader : IDisposable
{
    readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    ES2Reader(string path)
    {
        foreach (string line in File.ReadAllLines(path))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0) tags[line.Substring(0, tab)] = line.Substring(tab + 1);
        }
    }

    public static ES2Reader Create(string name) => new ES2Reader(ES2File.PathOf(name));

    public bool TagExists(string tag) => tags.ContainsKey(tag);

    string Raw(string tag)
    {
        if (!tags.TryGetValue(tag, out string text))
            throw new KeyNotFoundException("Easy Save: no tag '" + tag + "' in this file");
        return text;
    }

    public T Read<T>(string tag) => ES2File.Decode<T>(Raw(tag));

    public T[] ReadArray<T>(string tag) => ES2File.Items(Raw(tag)).Select(ES2File.Decode<T>).ToArray();

    public List<T> ReadList<T>(string tag) => ReadArray<T>(tag).ToList();

    public T[,] Read2DArray<T>(string tag)
    {
        string text = Raw(tag);
        int colon = text.IndexOf(':');
        string[] size = text.Substring(0, colon).Split('x');
        string[] items = ES2File.Items(text.Substring(colon + 1));
        var result = new T[int.Parse(size[0]), int.Parse(size[1])];
        int columns = result.GetLength(1);
        for (int k = 0; k < items.Length; k++)
            result[k / columns, k % columns] = ES2File.Decode<T>(items[k]);
        return result;
    }

    public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag) =>
        ES2File.Items(Raw(tag)).Select(item => item.Split(':'))
            .ToDictionary(kv => ES2File.Decode<TKey>(kv[0]), kv => ES2File.Decode<TValue>(kv[1]));

    public void Dispose() { }
}
