using UnityEngine;

/// <summary>
/// Reads and writes the saved properties. They live in PlayerPrefs, one key per value: ints as
/// ints, strings as strings and longs as their decimal text (PlayerPrefs has no long).
/// </summary>
public static class PropertyStore
{
    /// <summary>
    /// Loads the saved properties and hands them to GameControl, which fills the model and opens
    /// the lobby. With ignoreSaved every read gives the new player's value instead.
    /// </summary>
    public static void Load(bool ignoreSaved)
    {
        ActiveProperties properties = new ActiveProperties(ignoreSaved);
        ApiSingleton<GameControl>.Api.NotifyOnLoadPropertyAfterLoad(properties);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
