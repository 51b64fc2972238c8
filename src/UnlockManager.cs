using UnityEngine;

/// <summary>
/// The player's progress and purchases, kept in PlayerPrefs. A purchase is kept under its store
/// product id; the ids are set by the launch page for the platform.
/// </summary>
public class UnlockManager
{
    public static UnlockManager instance = new UnlockManager();

    public static string full_version = string.Empty;
    public static string all_content = string.Empty;
    public static string all_level = string.Empty;
    public static string no_ads = string.Empty;

    /// <summary>
    /// The scene the loading page goes on to.
    /// </summary>
    public static string loadingScenes;
    /// <summary>
    /// True when the map is entered back from a level, which may show an interstitial.
    /// </summary>
    public static bool returnMap;
    /// <summary>
    /// Map visits in this session.
    /// </summary>
    public static int rateUsNum;
    /// <summary>
    /// The map position (0 to 6) the icon stands at.
    /// </summary>
    public static int currentPos;
    /// <summary>
    /// The level (1 to 7) the map marks as current.
    /// </summary>
    public static int currentLv = 1;

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt("currentLv", 1);
    }

    public bool GetUnlockFullVersion()
    {
        return PlayerPrefs.GetInt(full_version, 0) == 1;
    }

    public void SaveUnlockFullVersion()
    {
        Save(full_version, 1);
    }

    public bool GetUnlockAllContent()
    {
        return PlayerPrefs.GetInt(all_content, 0) == 1;
    }

    public void SaveUnlockAllContent()
    {
        Save(all_content, 1);
    }

    public bool GetUnlockAllLevel()
    {
        return PlayerPrefs.GetInt(all_level, 0) == 1;
    }

    public void SaveUnlockAllLevel()
    {
        Save(all_level, 1);
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rateus", 0) == 1;
    }

    public void SaveRateused()
    {
        Save("rateus", 1);
    }

    /// <summary>
    /// The highest level open on the map, from 1.
    /// </summary>
    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("mapLevel", 1);
    }

    public void SetMapLevel(int level)
    {
        Save("mapLevel", level);
    }

    public void SaveCurrentlv()
    {
        Save("currentLv", currentLv);
    }

    /// <summary>
    /// Counts the times the last level was completed.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        Save("lvCompleteCount", PlayerPrefs.GetInt("lvCompleteCount", 0) + 1);
    }

    private void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
