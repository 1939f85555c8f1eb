using UnityEngine;

/// <summary>
/// The saved properties as PropertyStore.Load hands them out: each read gives the saved value of
/// its key, or the given default when the key was never saved (or the saved values are ignored).
/// </summary>
public class ActiveProperties
{
    private readonly bool m_ignoreSaved;

    public ActiveProperties(bool ignoreSaved)
    {
        m_ignoreSaved = ignoreSaved;
    }

    private bool HasKey(string key)
    {
        return !m_ignoreSaved && PlayerPrefs.HasKey(key);
    }

    public int GetInt(string key, int defaultValue)
    {
        return HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
    }

    public float GetFloat(string key)
    {
        return HasKey(key) ? PlayerPrefs.GetFloat(key) : 0f;
    }

    public string GetString(string key, string defaultValue)
    {
        return HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
    }

    public long GetLong(string key, long defaultValue)
    {
        long value;
        return HasKey(key) && long.TryParse(PlayerPrefs.GetString(key), out value) ? value : defaultValue;
    }
}
