using UnityEngine;

/// <summary>
/// PlayerPrefs that are written to disk as soon as they are set.
/// </summary>
public static class GamePlayerPrefs
{
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
