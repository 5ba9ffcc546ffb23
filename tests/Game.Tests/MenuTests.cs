/*
 * Drives the main menu scene and the localization code through the test host. The menu tests check
 * that an age button changes the static difficulty only for its own age. They also check that the
 * rank window opens, fills its bar, raises XP and picks a badge; it is driven by
 * RangChange.isRangShow and the saved RangXP, Filling and SizeFilling preferences. The
 * localization tests cover language switching, the sliding language panel, CSV parsing, lookup
 * fallbacks, and the saved language winning over the device language. Load runs one frame, so a
 * scene's objects exist when it returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu: the age buttons, the rank window and its XP steps.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void AgeButtonsSetTheDifficultyAndOtherAgesLeaveIt()
    {
        Load("MainMenu");
        LevelDifficultStateManager.DifficultState = DifficultStates.two;

        // Age5 ignores 3 and Age2 ignores 4, keeping the earlier value; only a click with the
        // button's own age changes it.
        Get<SetLevelDifficult>("Canvas/Age5").SetLevelDifficultClick(3);
        Assert.Equal(DifficultStates.two, LevelDifficultStateManager.DifficultState);
        Get<SetLevelDifficult>("Canvas/Age5").SetLevelDifficultClick(5);
        Assert.Equal(DifficultStates.five, LevelDifficultStateManager.DifficultState);
        Get<SetLevelDifficult>("Canvas/Age2").SetLevelDifficultClick(4);
        Assert.Equal(DifficultStates.five, LevelDifficultStateManager.DifficultState);
        Get<SetLevelDifficult>("Canvas/Age2").SetLevelDifficultClick(2);
        Assert.Equal(DifficultStates.two, LevelDifficultStateManager.DifficultState);
    }

    [Fact]
    public void ShowingTheRankFillsTheBarAndAwardsTheFirstRank()
    {
        // The flag is static, so it is cleared before loading to keep the window shut, which the
        // zero x scale after one frame confirms.
        RangChange.isRangShow = false;
        Load("MainMenu");
        Host.Frame();
        var window = Host.Find("Canvas/RangWindow").transform;
        Assert.Equal(0f, window.localScale.x);

        // Raising the flag while the menu is open shows the window within 2.5 s. RangXP goes from
        // 0 to 100, the bar fills, the badge becomes rang1 and the flag is cleared.
        RangChange.isRangShow = true;
        Host.Run(2.5f);

        Assert.False(RangChange.isRangShow);
        Assert.Equal(1f, window.localScale.x, 4);
        Assert.True(Get<Image>("Canvas/RangWindow/BarFilling").fillAmount >= 1f);
        Assert.Equal(100, PlayerPrefs.GetInt("RangXP"));
        Assert.Equal("rang1", Get<Image>("Canvas/RangWindow/RangMain").sprite.name);
    }

    [Fact]
    public void FinishedVisitIsAwardedInTheNextMainMenu()
    {
        // Runs the whole route: the init scene, the cabinet level finished by clicking its four
        // germs, and a return through the scene loader that must show the award.
        Load("InitScene");
        Host.Run(6);
        BufferManager.SetVar(BufferManager.Vars.Animal, "Puma");
        PlayerPrefs.SetInt("Level", 2);
        Load("DentistsCabinet");
        Host.Run(2);
        for (int i = 1; i <= 4; i++)
        {
            Host.Click(Host.Find("Germs/Germ" + i));
        }
        Host.Run(10);
        FenveFen.SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.MainMenu);
        Host.Run(5);

        Assert.Equal(1f, Host.Find("Canvas/RangWindow").transform.localScale.x, 4);
        Assert.Equal(100, PlayerPrefs.GetInt("RangXP"));
    }

    [Fact]
    public void RankTwoBarFillsOverThreeAwards()
    {
        // Starting at 300 XP with a full bar, three menu loads with an award each leave the bar
        // full and XP at 400.
        PlayerPrefs.SetInt("RangXP", 300);
        PlayerPrefs.SetFloat("Filling", 1f);
        for (int i = 0; i < 3; i++)
        {
            Load("MainMenu");
            RangChange.isRangShow = true;
            Host.Run(2.5f);
        }

        Assert.True(Get<Image>("Canvas/RangWindow/BarFilling").fillAmount >= 1f);
        Assert.Equal(400, PlayerPrefs.GetInt("RangXP"));
    }

    /// <summary>
    /// SizeFilling starts at 0.3, so the 250 XP row shows the value left alone with no badge. 0 XP
    /// sets the target to 1, 150 gives rang1 and 0.5, 400 gives rang2 and 0.34, and 3500 gives
    /// rang8 and 0.12.
    /// </summary>
    [Theory]
    [InlineData(0, null, 1f)]
    [InlineData(150, "rang1", 0.5f)]
    [InlineData(400, "rang2", 0.34f)]
    [InlineData(3500, "rang8", 0.12f)]
    [InlineData(250, null, 0.3f)]
    public void SavedXpPicksTheBadgeAndTheFillTarget(int xp, string badge, float target)
    {
        PlayerPrefs.SetInt("RangXP", xp);
        PlayerPrefs.SetFloat("SizeFilling", 0.3f);
        Load("MainMenu");
        Host.Frame();

        // The null-conditional lets a missing sprite compare as a null name.
        Assert.Equal(badge, Get<Image>("Canvas/RangWindow/RangMain").sprite?.name);
        Assert.Equal(target, PlayerPrefs.GetFloat("SizeFilling"), 4);
    }
}

/// <summary>
/// The menu's texts in the chosen language, the language panel, and the string table's rules.
/// </summary>
public class LocalizationTests : GameTest
{
    [Fact]
    public void ChoosingRussianInThePanelShowsRussianTexts()
    {
        // is_ready is static and other tests set it, so it is cleared before the scene loads.
        LocalizationManager.is_ready = false;
        Load("MainMenu");
        var label = Host.Find("Canvas/PlayButton/Label");
        Assert.Equal("Play", label.GetComponent<Text>().text);

        Get<LangToggle>("Canvas/LangPanel/Scroll/Content/Russian").ChangeLanguage(true);
        // Disabling and enabling the label runs its enable path again, which must also show the
        // new language.
        label.SetActive(false);
        label.SetActive(true);
        Assert.Equal("Играть", label.GetComponent<Text>().text);

        var panel = Get<SlidingPanel>("Canvas/LangPanel");
        Host.Frame();
        // The first call slides the panel to y −400 within a second and scrolls the list to its
        // bottom, where the vertical normalized position is 0. The second call slides the panel
        // back to the origin.
        panel.ShowMenu();
        Host.Run(1f);
        Assert.Equal(new Vector3(0, -400, 0), panel.transform.localPosition);
        Assert.Equal(0f, Get<ScrollRect>("Canvas/LangPanel/Scroll").verticalNormalizedPosition);

        panel.ShowMenu();
        Host.Run(1f);
        Assert.Equal(Vector3.zero, panel.transform.localPosition);
    }

    [Fact]
    public void PickingALanguageChangesTheOpenMenusTextsAtOnce()
    {
        LocalizationManager.is_ready = false;
        Load("MainMenu");

        // No label is re-enabled here, so the texts already on screen must change on their own.
        Get<LangToggle>("Canvas/LangPanel/Scroll/Content/Russian").ChangeLanguage(true);

        Assert.Equal("Играть", Get<Text>("Canvas/PlayButton/Label").text);
    }

    /// <summary>
    /// A quoted cell keeps its commas and line breaks, and a doubled quote inside it becomes one
    /// quote.
    /// </summary>
    [Theory]
    [InlineData("plain", "plain")]
    [InlineData("\"a, b\"", "a, b")]
    [InlineData("\"say \"\"hi\"\" twice\"", "say \"hi\" twice")]
    [InlineData("\"two\r\nlines\"", "two\r\nlines")]
    public void CsvCellsKeepQuotedCommasQuotesAndLineBreaks(string cell, string text)
    {
        // The table starts with a byte order mark and uses CRLF endings. The header is not a row
        // and the blank line is skipped, leaving two rows; the short row "z" gets an empty English
        // cell.
        var rows = CSVReader.Read(new TextAsset("\uFEFFKeys,English\r\nk," + cell + "\r\n\r\nz"));

        Assert.Equal(2, rows.Count);
        Assert.Equal(text, rows[0]["English"]);
        Assert.Equal("z", rows[1]["Keys"]);
        Assert.Equal("", rows[1]["English"]);
    }

    [Theory]
    [InlineData("both", "Привет")]
    [InlineData("english_only", "Only")]
    [InlineData("absent", "####")]
    public void LookupFallsBackToEnglishThenToHashes(string key, string text)
    {
        // With Russian chosen, a key with both texts gives the Russian one, a key with only
        // English falls back to it, and an unknown key gives four hash signs.
        Languages.SetLanguage(Languages.Language.Russian);
        LocalizationManager.languages = new Dictionary<string, Dictionary<string, string>>
        {
            ["both"] = new Dictionary<string, string> { ["English"] = "Hi", ["Russian"] = "Привет" },
            ["english_only"] = new Dictionary<string, string> { ["English"] = "Only" },
        };
        // Setting is_ready makes GetString read the dictionary above; the finally block clears it
        // so later tests do not inherit this table.
        LocalizationManager.is_ready = true;

        try
        {
            Assert.Equal(text, LocalizationManager.GetString(key));
        }
        finally
        {
            LocalizationManager.is_ready = false;
        }
    }

    /// <summary>
    /// A saved "English" overrides a Russian device, and a German device with nothing saved gets
    /// English. A saved "0" leaves the Russian device language in place.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Russian, null, Languages.Language.Russian)]
    [InlineData(SystemLanguage.German, null, Languages.Language.English)]
    [InlineData(SystemLanguage.Russian, "English", Languages.Language.English)]
    [InlineData(SystemLanguage.Russian, "0", Languages.Language.Russian)]
    public void SavedLanguageWinsOverTheDevicesOne(SystemLanguage system, string saved, Languages.Language expected)
    {
        Host.SetSystemLanguage(system);
        if (saved != null)
        {
            PlayerPrefs.SetString("Language", saved);
        }

        Assert.Equal(expected, Languages.GetLanguage());
    }
}
