using UnityEngine;

/// <summary>
/// The game's prefs over PlayerPrefs. An int is kept as its decimal text, so GetString reads back
/// a value written by SetInt; an absent key gives "" and 0.
/// </summary>
public static class SPlayerPrefs
{
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static int GetInt(string key)
    {
        int value;
        int.TryParse(PlayerPrefs.GetString(key), out value);
        return value;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
