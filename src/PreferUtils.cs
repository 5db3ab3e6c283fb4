/*
 * Setters call PlayerPrefs.Save right away, so a written value lasts even if the app stops without
 * a normal quit. A missing key reads back as an empty string or 0, so use HasKey to tell it from a
 * stored value.
 */
using UnityEngine;

/// <summary>
/// The app's saved settings, kept in PlayerPrefs.
/// </summary>
public class PreferUtils
{
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
}
