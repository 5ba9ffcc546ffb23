using System;
using UnityEngine;

/// <summary>
/// The game's languages. Each member is named like its column in Resources/strings.csv.
/// </summary>
public static class Languages
{
    const string LanguageKey = "Language";

    public enum Language
    {
        English,
        Russian
    }

    /// <summary>
    /// The language the player chose; before any choice, the device's language when the game has
    /// it, otherwise English.
    /// </summary>
    public static Language GetLanguage()
    {
        Language lang;
        if (PlayerPrefs.HasKey(LanguageKey) && TryParse(PlayerPrefs.GetString(LanguageKey), out lang))
        {
            return lang;
        }

        if (TryParse(Application.systemLanguage.ToString(), out lang))
        {
            return lang;
        }

        return Language.English;
    }

    /// <summary>
    /// The column name of the current language in strings.csv.
    /// </summary>
    public static string GetLanguageName()
    {
        return GetLanguage().ToString();
    }

    public static void SetLanguage(Language lang)
    {
        PlayerPrefs.SetString(LanguageKey, lang.ToString());
        PlayerPrefs.Save();
    }

    static bool TryParse(string name, out Language lang)
    {
        // Only exact member names count; Enum.TryParse alone would also take numbers.
        lang = Language.English;
        if (string.IsNullOrEmpty(name) || !Enum.IsDefined(typeof(Language), name))
        {
            return false;
        }

        lang = (Language)Enum.Parse(typeof(Language), name);
        return true;
    }
}
