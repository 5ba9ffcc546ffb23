/*
 * Drives the Cabinet and Corridor scenes frame by frame through the GameTest host, then checks
 * logged lines, active scene names, PlayerPrefs and component state. Whole-run tests go through
 * StartRun, which seeds UnityEngine.Random so obstacle spawning repeats from run to run. Isolated
 * lane, obstacle and health checks use LoadCorridorAlone, which loads the corridor straight away
 * with swipe input cleared. RunUntil stops at the first frame its condition holds. Ever always
 * runs its whole span and reports whether the probe held at any frame. InOrder checks that log
 * lines appeared in a given sequence. Both timing helpers turn seconds into frames at 60 per
 * second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cabinet intro and the corridor run, on the example's Cabinet and Corridor scenes.
/// </summary>
public class CorridorTests : GameTest
{
    /// <summary>
    /// Swipe points in screen pixels: Middle to Above is an upward swipe and Middle to Below a
    /// downward one.
    /// </summary>
    static readonly Vector2 Middle = new Vector2(640, 360);
    static readonly Vector2 Above = new Vector2(640, 600);
    static readonly Vector2 Below = new Vector2(640, 120);

    static PeppasControllerCorridor Player => PeppasControllerCorridor.Instance;
    static Corridor Level => Corridor.Instance;

    [Fact]
    public void IntroSpeechAnswersThePhoneAndWalksOutToTheCorridor()
    {
        // InitScene runs for six seconds before Cabinet loads, so the first cabinet visit counts
        // session 1, as asserted below.
        Load("InitScene");
        Host.Run(6);
        // False selects the first-play intro, with both zooms and the 'hp-2' speech that the
        // second-play test rules out.
        Cabinet.IsSecondPlay = false;
        Load("Cabinet");
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("RateSessionCounter"));
        var handset = Get<SpriteRenderer>("Phone/Handset");

        // Waits up to 600 frames for the phone to be answered, then checks that the whole intro
        // was logged in this order.
        Assert.True(RunUntil(() => Logged("trigger PhoneAnswering"), 10));
        InOrder("MainCamera: trigger Zoom", "Peppa: trigger AboutMe", "'hp-2'", "MainCamera: trigger Zoom",
            "'hp-3'", "Peppa: trigger Idle", "Phone: Ringing = True", "'phoneRing'", "Peppa: trigger PhoneAnswering");
        // The handset is hidden 0.6 s after answering and shown again by 1.3 s, drawn at sorting
        // order 20.
        Host.Run(0.6f);
        Assert.False(handset.enabled);
        Host.Run(0.7f);
        Assert.True(handset.enabled);
        Assert.Equal(20, handset.sortingOrder);
        Assert.True(Logged("Phone: Ringing = False"));

        // Reaching the corridor also sets IsSecondPlay, so the next cabinet visit takes the
        // shorter path.
        Assert.True(RunUntil(() => Host.ActiveScene == "Corridor", 6));
        Assert.True(Cabinet.IsSecondPlay);
    }

    [Fact]
    public void SecondPlaySkipsTheFirstZoomAndCountsAnotherSession()
    {
        Cabinet.IsSecondPlay = true;
        // Starting the counter at 4 means the new session must make it 5, both in the saved pref
        // and in MainMenuController's copy.
        PlayerPrefs.SetInt("RateSessionCounter", 4);
        Load("Cabinet");
        Host.Frame();
        Get<Cabinet>("Cabinet").PlayCabinetCartoon();

        Assert.True(RunUntil(() => Logged("trigger PhoneAnswering"), 10));
        Assert.Equal(5, PlayerPrefs.GetInt("RateSessionCounter"));
        Assert.Equal(5, MainMenuController.RateSessionCounter);
        // Exactly one Zoom trigger and no 'hp-2' line show that the first zoom and its speech were
        // skipped.
        Assert.Single(Host.Lines, l => l.Contains("trigger Zoom"));
        Assert.False(Logged("'hp-2'"));
    }

    [Fact]
    public void FiveStaticHitsEndTheRunBackInTheCabinet()
    {
        StartRun(4);
        Assert.True(RunUntil(() => Active("Obstacles") > 0 && Active("StaticObstacles") > 0, 4));

        // While the player hears a visitor the camera zooms to size 3, and it returns to 5 once
        // hearing ends.
        Assert.True(RunUntil(() => Camera.main.orthographicSize == 3, 6));
        Assert.True(Player.IsHearing);
        Assert.True(RunUntil(() => !Player.IsHearing, 3));
        Assert.Equal(5f, Camera.main.orthographicSize, 3);

        // BeginSad marks the lost run: five Hit triggers match five hearts, and 0.6 s later every
        // heart has scale x 0.
        Assert.True(RunUntil(() => Logged("BeginSad = True"), 20));
        Assert.True(Level.isLoose);
        Assert.Equal(5, Host.Lines.Count(l => l.Contains("Peppa: trigger Hit")));
        Host.Run(0.6f);
        Assert.All(Level.Health, h => Assert.Equal(0f, h.transform.localScale.x));
        Assert.True(RunUntil(() => Host.ActiveScene == "Cabinet", 5));
    }

    [Fact]
    public void SwipedRunHearsAVisitorAndRidesTheLift()
    {
        StartRun(1);
        // With seed 1, after 9 s one heart is empty and the player is on lane 2.
        Host.Run(9);
        Assert.Equal(0f, Level.Health[4].transform.localScale.x);
        Assert.Equal(2, Player.CurrentLine);

        // An upward swipe moves one lane up, which puts the player at lane 3's y with sprites on
        // sorting layer Line_3.
        Host.Swipe(Middle, Above);
        Host.Run(3.25f);
        Assert.Equal(3, Player.CurrentLine);
        Assert.Equal(Level.LineCoordinates[3], Player.transform.position.y, 3);
        Assert.Equal("Line_3", Player.SpritesToReorder[0].sortingLayerName);

        Host.Swipe(Middle, Below);
        // Ever runs the full 13 s, so the zoom and hearing only had to happen at some frame. The
        // asserts after it check the end state, including the fifth heart refilled above 0.9.
        Assert.True(Ever(13, () => Camera.main.orthographicSize == 3 && Player.IsHearing));
        Assert.Equal(2, Player.CurrentLine);
        Assert.False(Player.IsHearing);
        Assert.Equal(5f, Camera.main.orthographicSize, 3);
        Assert.True(Level.Health[4].transform.localScale.x > 0.9f);

        Host.Swipe(Middle, Above);
        Host.Run(5);
        Host.Swipe(Middle, Below);
        Assert.True(Ever(20, () => Player.IsGoingToLift));
        Assert.True(RunUntil(() => Host.ActiveScene == "Lift", 8));
    }

    [Fact]
    public void SpawningGoesOnWhileEveryVisitorIsOut()
    {
        LoadCorridorAlone();
        // At this rate all eight visitors come out, and two more seconds leave the count at eight.
        Level.SpawningRate = 0.1f;
        Assert.True(RunUntil(() => Active("Obstacles") == 8, 30));
        // The generator goes on picking visitors from the empty pool.
        Host.Run(2);
        Assert.Equal(8, Active("Obstacles"));
    }

    /// <summary>
    /// Cases: up from lane 3 stays at 3, down from lane 1 stays at 1, and up from lane 1 while
    /// stopped stays at 1.
    /// </summary>
    [Theory]
    [InlineData(3, true, false, 3)]
    [InlineData(1, false, false, 1)]
    [InlineData(1, true, true, 1)]
    public void LaneChangesStayInLanesOneToThreeAndWaitWhileTheWorldIsStopped(int lane, bool up, bool stopped, int expected)
    {
        LoadCorridorAlone();
        // The player starts on lane 1, so lane 3 takes two upward moves.
        for (int i = 1; i < lane; i++)
        {
            Level.LineControll(true);
        }
        if (stopped)
        {
            Level.StopSpawnAndScrolling();
        }

        Level.LineControll(up);
        Host.Run(0.3f);
        Assert.Equal(expected, Player.CurrentLine);
        Assert.Equal(Level.LineCoordinates[expected], Player.transform.position.y, 3);
    }

    /// <summary>
    /// Cases: 3 moves to 2, 2 to 1, 1 to 2, and 4 stays on 4.
    /// </summary>
    [Theory]
    [InlineData(3, 2)]
    [InlineData(2, 1)]
    [InlineData(1, 2)]
    [InlineData(4, 4)]
    public void VisitorStepsAsideToTheNeighbouringLane(int lane, int expected)
    {
        LoadCorridorAlone();
        var visitor = Get<Obstacle>("Obstacles/Visitor1");
        float y = visitor.transform.localPosition.y;
        visitor.SetCurrentLineNumber(lane);

        visitor.ChangeLine();
        Host.Run(0.6f);
        Assert.Equal(expected, visitor.CurrentLine);
        Assert.Equal("Line_" + expected, visitor.SpritesToReorder[0].sortingLayerName);
        // A visitor that moved sits at its lane's start y, and one that stayed keeps its original
        // y.
        Assert.Equal(lane == expected ? y : visitor.StartYCoordinates[expected], visitor.transform.localPosition.y, 3);
    }

    [Fact]
    public void HealthStaysWithinTheFiveHeartsAndTheRunIsLostOnce()
    {
        LoadCorridorAlone();
        // One increase, then six decreases, which is more than the five hearts. BeginSad must
        // still be logged only once.
        Level.IncreaseMaxObstacles();
        for (int i = 0; i < 6; i++)
        {
            Level.DecreaseMaxObstacles();
        }

        Host.Run(1.6f);
        Assert.All(Level.Health, h => Assert.Equal(0f, h.transform.localScale.x));
        Assert.Single(Host.Lines, l => l.Contains("BeginSad = True"));
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("hearing", false)]
    [InlineData("lift", false)]
    [InlineData("lost", false)]
    [InlineData("other lane", false)]
    public void StaticObstacleHitsOnlyAPlayerStillOnTheRun(string state, bool hits)
    {
        LoadCorridorAlone();
        Player.IsHearing = state == "hearing";
        Player.IsGoingToLift = state == "lift";
        Level.isLoose = state == "lost";
        var block = Get<StaticObstacle>("StaticObstacles/Static1");
        block.gameObject.SetActive(true);
        // The block sits on the player's lane 1, or on lane 2 for the "other lane" case. Only the
        // plain running state takes a hit.
        block.SetCurrentLineNumber(state == "other lane" ? 2 : 1);
        block.transform.position = Player.transform.position;

        Host.Run(0.05f);
        Assert.Equal(hits, Logged("Peppa: trigger Hit"));
    }

    [Theory]
    [InlineData("Crutch1", false)]
    [InlineData("Visitor1", true)]
    public void CrutchInTheBackLaneNeverStopsThePlayer(string name, bool hears)
    {
        LoadCorridorAlone();
        // Two upward moves put the player on lane 3 before the crutch or visitor is placed on top
        // of it.
        Level.LineControll(true);
        Level.LineControll(true);
        Host.Run(0.3f);
        var visitor = Get<Obstacle>("Obstacles/" + name);
        visitor.SetCurrentLineNumber(3);
        visitor.gameObject.SetActive(true);
        visitor.transform.position = Player.transform.position;

        Host.Run(0.05f);
        Assert.Equal(hears, Player.IsHearing);
    }

    /// <summary>
    /// Seeding Random right before Corridor loads makes the spawn sequence depend only on the seed.
    /// </summary>
    static void StartRun(int seed)
    {
        Cabinet.IsSecondPlay = false;
        Load("InitScene");
        Host.Run(6);
        UnityEngine.Random.InitState(seed);
        Load("Corridor");
    }

    static void LoadCorridorAlone()
    {
        // Clears any swipe left from an earlier test so it can't move the player on the first
        // frame.
        InputController.SwipeState = SwipeStates.None;
        Load("Corridor");
        Host.Frame();
    }

    /// <summary>
    /// Counts only direct children of the container whose own active flag is set.
    /// </summary>
    static int Active(string container) => Host.Find(container).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    static bool RunUntil(Func<bool> condition, float seconds)
    {
        // Runs at most seconds × 60 frames, for example 30 frames for 0.5 s. The condition is
        // tested once more after the loop, so a match on the last frame still counts.
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Host.Frame();
        }
        return condition();
    }

    static bool Ever(float seconds, Func<bool> probe)
    {
        bool seen = false;
        // Never stops early, so the host always ends exactly seconds × 60 frames later.
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Frame();
            seen |= probe();
        }
        return seen;
    }

    static void InOrder(params string[] texts)
    {
        int at = 0;
        foreach (var text in texts)
        {
            // Each search starts just past the previous match, so every text needs its own later
            // line and a repeated text needs two lines.
            at = Host.Lines.FindIndex(at, l => l.Contains(text));
            Assert.True(at >= 0, "not logged in order: " + text);
            at++;
        }
    }
}
