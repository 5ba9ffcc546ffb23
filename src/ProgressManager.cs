using UnityEngine;

/// <summary>
/// The player's level, kept in PlayerPrefs; a new player starts on level 1.
/// </summary>
public static class ProgressManager
{
    const string LevelKey = "Level";

    public static int GetLevel()
    {
        return PlayerPrefs.HasKey(LevelKey) ? PlayerPrefs.GetInt(LevelKey) : 1;
    }

    public static void SetLevel(int level)
    {
        PlayerPrefs.SetInt(LevelKey, level);
        PlayerPrefs.Save();
    }
}
