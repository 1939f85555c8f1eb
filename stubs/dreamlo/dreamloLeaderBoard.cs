// Stand-in for dreamlo's leaderboard script (dreamlo.com is not reachable here): the board is kept
// in dreamlo.json beside PlayerPrefs.json, read on first use and written after each AddScore that
// changes it, so it outlives the program as the server's board does. Calls answer one frame later
// through their callbacks, like a web call, in dreamlo's own formats: a pipe line
// "name|score|seconds|text|date|rank" (0-based rank) for one player, and
// {"dreamlo":{"leaderboard":{"entry":[...]}}} with scores as strings, best first, for the board.
// Names are stored URL-style with '+' for spaces, and a name keeps its best score.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class dreamloLeaderBoard : MonoSingleton<dreamloLeaderBoard>
{
    private class Entry
    {
        public string name;
        public long score;
        public int seconds;
        public string text = "";
        public string date;
        public long order;
    }

    private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };
    private List<Entry> m_entries;
    private long m_nextOrder;

    public void AddScore(string playerName, long totalScore, Action callback)
    {
        StartCoroutine(answer(() =>
        {
            string name = clean(playerName);
            if (name.Length > 0)
            {
                Entry entry = entries().Find(e => e.name == name);
                if (entry == null)
                {
                    entry = new Entry { name = name, score = totalScore };
                    m_entries.Add(entry);
                    stamp(entry);
                }
                else if (totalScore > entry.score)
                {
                    entry.score = totalScore;
                    stamp(entry);
                }
            }
            if (callback != null)
            {
                callback();
            }
        }));
    }

    // Answers the player's pipe line, or "" when the name is not on the board; a call without a
    // name fails like the web request would.
    public void GetSingleScoreByName(string playerName, Action<string> callback, Action errorCallback)
    {
        StartCoroutine(answer(() =>
        {
            string name = clean(playerName);
            if (name.Length == 0)
            {
                if (errorCallback != null)
                {
                    errorCallback();
                }
                return;
            }
            List<Entry> sorted = sortedEntries();
            int rank = sorted.FindIndex(e => e.name == name);
            string line = rank < 0 ? "" : pipeLine(sorted[rank], rank);
            if (callback != null)
            {
                callback(line);
            }
        }));
    }

    public void LoadScores(Action<string> callback)
    {
        StartCoroutine(answer(() =>
        {
            JSONObject entries = new JSONObject(JSONObject.Type.ARRAY);
            foreach (Entry e in sortedEntries())
            {
                JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
                item.AddField("name", e.name);
                item.AddField("score", e.score.ToString(CultureInfo.InvariantCulture));
                item.AddField("seconds", e.seconds.ToString(CultureInfo.InvariantCulture));
                item.AddField("text", e.text);
                item.AddField("date", e.date);
                entries.Add(item);
            }
            JSONObject leaderboard = new JSONObject(JSONObject.Type.OBJECT);
            leaderboard.AddField("entry", entries);
            JSONObject dreamlo = new JSONObject(JSONObject.Type.OBJECT);
            dreamlo.AddField("leaderboard", leaderboard);
            JSONObject root = new JSONObject(JSONObject.Type.OBJECT);
            root.AddField("dreamlo", dreamlo);
            if (callback != null)
            {
                callback(root.ToString());
            }
        }));
    }

    private IEnumerator answer(Action reply)
    {
        yield return null;
        reply();
    }

    // Dates and orders an added or raised entry, and saves the board.
    private void stamp(Entry entry)
    {
        entry.date = DateTime.Now.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
        entry.order = m_nextOrder++;
        Directory.CreateDirectory(PlayerPrefs.Folder);
        File.WriteAllText(boardPath(), JsonSerializer.Serialize(m_entries, s_options));
    }

    private List<Entry> entries()
    {
        if (m_entries == null)
        {
            m_entries = File.Exists(boardPath())
                ? JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(boardPath()), s_options)
                : new List<Entry>();
            m_nextOrder = m_entries.Count == 0 ? 0 : m_entries.Max(e => e.order) + 1;
        }
        return m_entries;
    }

    private static string boardPath()
    {
        return Path.Combine(PlayerPrefs.Folder, "dreamlo.json");
    }

    private List<Entry> sortedEntries()
    {
        List<Entry> sorted = new List<Entry>(entries());
        sorted.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : a.order.CompareTo(b.order));
        return sorted;
    }

    private static string pipeLine(Entry e, int rank)
    {
        return e.name + "|" + e.score.ToString(CultureInfo.InvariantCulture) + "|" + e.seconds.ToString(CultureInfo.InvariantCulture)
            + "|" + e.text + "|" + e.date + "|" + rank.ToString(CultureInfo.InvariantCulture);
    }

    // As the dreamlo script does: drop the characters its URLs cannot carry, spaces sent as '+'.
    private static string clean(string playerName)
    {
        if (playerName == null)
        {
            return "";
        }
        return playerName.Replace("/", "").Replace("\\", "").Replace("|", "").Replace("*", "").Trim().Replace(' ', '+');
    }
}
