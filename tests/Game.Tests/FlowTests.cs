/*
 * Walks the scene flow through SceneLoader: splash and fades, interstitial and small-banner ads on
 * switching, the rate dialogue, the back key, the play, pause and menu buttons, and screenshots.
 * Ads are checked through log lines and a ManagerGoogle event, and the rate prompt through the
 * active state of RateMeModule's DialoguePanel. StartGame brings each case to an idle MainMenu
 * before its own scene loads, so switches begin from a settled loader.
 */
using System;
using System.IO;
using System.Linq;
using AdsInterop;
using FenveFen;
using RateMePlugin;
using UnityEngine;
using Xunit;

/// <summary>
/// The way through the scenes: start, fades, ads and rating between scenes, back key, menu and pause buttons, screenshots.
/// </summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Caps at 600 frames and returns nothing, so callers assert the state they need afterwards.
    /// </summary>
    static void RunUntil(Func<bool> condition)
    {
        for (int i = 0; i < 600 && !condition(); i++)
        {
            Host.Frame();
        }
    }

    static void StartGame()
    {
        Load("InitScene");
        // Also waits for the loader to finish its fade, so a switch made by the test doesn't
        // overlap loading still in progress.
        RunUntil(() => Host.ActiveScene == "MainMenu" && !SceneLoader.Instance.IsLoadingLevel());
    }

    static GameObject Dialogue => Host.Find("RateMeModule/DialoguePanel");

    [Theory]
    [InlineData(1f)]
    [InlineData(1.25f)]
    public void StartShowsTheSplashThenFadesIntoTheMainMenu(float fadeSeconds)
    {
        Load("InitScene");
        // For both durations the fade is fully opaque when the splash loads and hidden within 1.5
        // s of reaching MainMenu.
        SceneLoader.Instance.transition_duration = fadeSeconds;
        var fade = Host.Find("SceneLoader/FadeScreen");
        var group = fade.GetComponent<CanvasGroup>();
        Assert.False(fade.activeSelf);

        RunUntil(() => Logged("Scene loaded: OBTAVEL_Splash"));
        Assert.Equal(1f, group.alpha, 3);
        Assert.True(fade.activeSelf);

        RunUntil(() => Host.ActiveScene == "MainMenu");
        Host.Run(1.5f);
        Assert.NotNull(Host.Find("Canvas/PlayButton"));
        Assert.Equal(0f, group.alpha, 3);
        Assert.False(fade.activeSelf);
        // The startup path asks for no interstitial.
        Assert.False(Logged("Ads: fullscreen banner"));
        Assert.True(Logged("Analytics: StartApplication"));
        Assert.True(Logged("Analytics: LogScreen OBTAVEL_Splash"));
        Assert.True(Logged("Analytics: LogScreen MainMenu"));
    }

    [Theory]
    [InlineData("MainMenu", true)]
    [InlineData("RateMeScene", false)]
    public void InterstitialIsAskedOnlyWhenLeavingAnUnblockedScene(string from, bool asked)
    {
        StartGame();
        Load(from);
        int shown = 0;
        Action count = () => shown++;
        // Removed in finally so the counter stays off this static event for later tests even when
        // the switch throws.
        ManagerGoogle.OnInterstitialShown += count;
        try
        {
            SceneLoader.Instance.SwitchToScene(Scenes.Push, SceneLoader.TransitionMethod.None);
            Host.Run(0.5f);
        }
        finally
        {
            ManagerGoogle.OnInterstitialShown -= count;
        }
        Assert.Equal(asked, Logged("Ads: fullscreen banner"));
        Assert.Equal(asked ? 1 : 0, shown);
        Assert.Equal("Push", Host.ActiveScene);
    }

    /// <summary>
    /// Cases: Android showing the banner for RateMeScene, Android hiding it for Push, and no banner
    /// logging at all on Linux.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, Scenes.RateMeScene, "shown")]
    [InlineData(RuntimePlatform.Android, Scenes.Push, "hidden")]
    [InlineData(RuntimePlatform.LinuxPlayer, Scenes.RateMeScene, null)]
    public void SmallBannerIsShownOnPhonesInScenesThatAllowIt(RuntimePlatform platform, Scenes target, string state)
    {
        Host.SetPlatform(platform);
        StartGame();
        // Hides the banner and clears the log so that only lines from the switch below are
        // counted.
        ManagerGoogle.Instance.HideSmallBanner(false);
        Host.Lines.Clear();

        SceneLoader.Instance.SwitchToScene(target, SceneLoader.TransitionMethod.None);
        Host.Run(0.5f);

        Assert.Equal(state != null, Logged("Ads: small banner"));
        Assert.Equal(state != null, Logged("Ads: small banner " + state));
        Assert.Equal(state == "shown", ManagerGoogle.Instance.SmallBannerShown);
    }

    [Theory]
    [InlineData("NewAdsDemo", "Final", true)]
    [InlineData("NewAdsDemo", "Start", false)]
    [InlineData("MainMenu", "Final", false)]
    public void RatePromptShowsWhenLeavingARateSceneAfterTheFinalVisit(string from, string cabinet, bool shown)
    {
        StartGame();
        // Only the "Final" value, together with leaving NewAdsDemo, brings the rate prompt up.
        BufferManager.SetVar(BufferManager.Vars.Cabitet, cabinet);
        Load(from);
        Assert.False(Dialogue.activeSelf);

        SceneLoader.Instance.SwitchToScene(Scenes.Push, SceneLoader.TransitionMethod.None);
        Host.Frame();

        Assert.Equal(shown, Dialogue.activeSelf);
    }

    [Theory]
    [InlineData(KeyCode.Escape, "MainMenu")]
    [InlineData(KeyCode.Space, "RateMeScene")]
    public void EscapeSwitchesToTheTargetScene(KeyCode key, string scene)
    {
        StartGame();
        Load("RateMeScene");

        Host.PressKey(key);
        Host.Run(3);

        Assert.Equal(scene, Host.ActiveScene);
    }

    [Fact]
    public void PlayButtonLoadsItsSceneAndResetSavesLevelOne()
    {
        Load("MainMenu");
        var play = Get<SceneSkipManager>("Canvas/PlayButton");
        // Level 4 is saved first so the assert can show that ResetProgress brought it back to 1.
        ProgressManager.SetLevel(4);

        play.ResetProgress();
        play.SwitchToScene();
        Host.Frame();

        Assert.Equal(1, ProgressManager.GetLevel());
        Assert.Equal("Cabinet", Host.ActiveScene);
    }

    static UIController StartCorridor()
    {
        StartGame();
        Load("Corridor");
        Host.Frame();
        return Get<UIController>("Canvas");
    }

    [Fact]
    public void PauseStopsTimeAndSlidesTheButtonsOnUnscaledTime()
    {
        var ui = StartCorridor();

        // Time is stopped, yet the buttons still reach their slots within 1.2 s, which shows their
        // slide runs on unscaled time.
        ui.BtnPause();
        Host.Run(1.2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui.Fader.activeSelf);
        Assert.True(ui.IsPause);
        Assert.Equal(new Vector2(100, 0), ui.ResumeButton.anchoredPosition);
        Assert.Equal(new Vector2(-100, 0), ui.MainMenuButton.anchoredPosition);
        Assert.Equal(new Vector2(-100, -50), ui.PauseButton.anchoredPosition);

        ui.BtnResume();
        Host.Run(1.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ui.Fader.activeSelf);
        Assert.Equal(new Vector2(50, -50), ui.PauseButton.anchoredPosition);
        Assert.Equal(new Vector2(470, 0), ui.ResumeButton.anchoredPosition);
    }

    [Fact]
    public void MainMenuButtonRestoresTimeAndGoesToTheMenu()
    {
        var ui = StartCorridor();
        ui.BtnPause();

        ui.BtnMainMenu();
        // Checked before any frame runs, so BtnMainMenu restores the time scale at once.
        Assert.Equal(1f, Time.timeScale);
        Host.Run(3);

        Assert.Equal("MainMenu", Host.ActiveScene);
    }

    [Theory]
    [InlineData(KeyCode.F12, true)]
    [InlineData(KeyCode.Return, false)]
    public void F12SavesAScreenshotAtTheScreenSizeTimesTheFactor(KeyCode key, bool saved)
    {
        Load("InitScene");
        // A 200×100 screen giving a 400×200 shot means a factor of 2.
        Host.SetScreen(200, 100);

        Host.PressKey(key);

        var line = Host.Lines.FirstOrDefault(l => l.StartsWith("Screenshot: "));
        Assert.Equal(saved, line != null);
        if (saved)
        {
            // The line reads "Screenshot: path WxH", so splitting on spaces gives the path at
            // index 1 and the size at index 2.
            var parts = line.Split(' ');
            Assert.True(File.Exists(parts[1]));
            File.Delete(parts[1]);
            Assert.Equal("400x200", parts[2]);
        }
    }

    [Fact]
    public void RateSceneShowsTheDialogueWithoutAnySession()
    {
        Load("InitScene");
        // The dialogue shows on entering RateMeScene even though no session count was saved.
        Load("RateMeScene");
        Host.Frame();

        Assert.True(Dialogue.activeSelf);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void DialogueWithoutBypassNeedsTheSavedSessionCount(int sessions, bool shown)
    {
        Load("InitScene");
        // Two saved sessions don't show the dialogue, but three do, and ShowDialogue's result
        // matches the panel's state.
        PlayerPrefs.SetInt("RateSessionCounter", sessions);

        Assert.Equal(shown, RateMeModule.Instance.ShowDialogue());
        Assert.Equal(shown, Dialogue.activeSelf);
    }
}
