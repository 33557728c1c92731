// Stand-ins for the services that can't be had here: the ads SDK (GBNHZshow, GBNHZinit: no ad server, so no
// ad is shown and a load reports failure), analytics (LANRIDORFlurry: records events) and the cloud sheet
// service (LANRIDORCloud: no cloud, so a book is read from its local file and a load reports the cloud unavailable).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GBNHZshow
{
    static GBNHZshow instance;
    public static GBNHZshow Instance => instance ?? (instance = new GBNHZshow());
    public void Show(string place) => Engine.Report("ads: show '" + place + "' asked; no ad server here, nothing shown");
}

public static class GBNHZinit
{
    static readonly List<Action<bool>> listeners = new List<Action<bool>>();
    public static void AddOnLoadListener(Action<bool> listener)
    {
        listeners.Add(listener);
        Engine.Later(() => { if (listeners.Contains(listener)) listener(false); });
    }
    public static void RemoveOnLoadListener(Action<bool> listener) => listeners.Remove(listener);
}

public class LANRIDORFlurry
{
    static LANRIDORFlurry instance;
    public static LANRIDORFlurry Instance => instance ?? (instance = new LANRIDORFlurry());
    public void pSetEventNameKeyVal(string eventName, string key, string value) => Engine.Report("analytics: " + eventName + " {" + key + ": " + value + "}");
    public void pSetEventStr(string eventName) => Engine.Report("analytics: " + eventName);
}

public static class LANRIDORCloud
{
    static readonly List<Action<string, bool>> listeners = new List<Action<string, bool>>();

    static string BookPath(string bookId) => Path.Combine(Application.streamingAssetsPath, bookId + ".json");

    /// <summary>The rows of a sheet of the book's local file, fields by column name; null where it has none.</summary>
    public static T[] ReadSheet<T>(string bookId, string sheet)
    {
        if (!File.Exists(BookPath(bookId))) return null;
        JArray rows = JObject.Parse(File.ReadAllText(BookPath(bookId)))[sheet] as JArray;
        return rows == null || rows.Count == 0 ? null : rows.ToObject<T[]>();
    }

    /// <summary>The listener hears of each book once loaded: from its file, since the cloud is unreachable here.</summary>
    public static void AddOnLoadListener(Action<string, bool> listener)
    {
        listeners.Add(listener);
        Engine.Later(() =>
        {
            foreach (string book in Directory.GetFiles(Application.streamingAssetsPath, "*.json").Select(Path.GetFileNameWithoutExtension))
                if (listeners.Contains(listener)) listener(book, false);
        });
    }
    public static void RemoveOnLoadListener(Action<string, bool> listener) => listeners.Remove(listener);
}
