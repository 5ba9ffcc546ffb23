/*
 * Drives the office and treatment-chair scenes through the test host. Each test loads a scene, at
 * a chosen level where the chair is used, and moves game time forward with Host.Run, in seconds,
 * or Host.Frame. It plays the player's drags and clicks as pointer input, then checks disease
 * counts, instrument states, positions and the host's log. Tests that follow a whole visit load
 * the office first and the chair after it. They end by checking that the office is loaded again
 * with the visit set to Final. The order of sounds and animator triggers is checked by comparing
 * the indexes of their log lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The patient's visit to the office, the treatment chair's levels, minigames and ending, and the
/// germs, smells, brush, implant and smile that the two scenes hold.
/// </summary>
public class ChairTests : GameTest
{
    /// <summary>
    /// Each use reads Instance afresh, so after a scene load these give the loaded scene's objects,
    /// not ones held from an earlier scene.
    /// </summary>
    static SpawnManager Spawn => SpawnManager.Instance;
    static DentistsCabinet Cabinet => DentistsCabinet.Instance;

    /// <summary>
    /// The chair scene at a level, its diseases spawned (LevelSpawn waits a frame after Start).
    /// </summary>
    static void Chair(int level)
    {
        // The saved level is written before the load, so the chair scene starts at this level.
        PlayerPrefs.SetInt("Level", level);
        Load("DentistsCabinet");
        // One frame for Start and one for the frame LevelSpawn waits; with one fewer, the tests
        // would see no disease spawned yet.
        Host.Frame();
        Host.Frame();
    }

    /// <summary>
    /// The scene loader running (from InitScene), then the office with that patient and visit.
    /// </summary>
    static void Office(string animal, string visit)
    {
        // The patient and the visit kind are kept in BufferManager, whose values outlive the scene
        // loads below, as AssertVisitEnded reads them after another load.
        BufferManager.SetVar(BufferManager.Vars.Animal, animal);
        BufferManager.SetVar(BufferManager.Vars.Cabitet, visit);
        Load("InitScene");
        // Six seconds of the loader scene run before the office is loaded.
        Host.Run(6);
        Load("DentistsCabinetPatients");
        // One frame lets the office's scripts start before the test looks at the patients.
        Host.Frame();
    }

    /// <summary>
    /// FindIndex gives -1 when no line holds the text; two indexes compared with &lt; tell which
    /// line was logged first.
    /// </summary>
    static int At(string text) => Host.Lines.FindIndex(l => l.Contains(text));

    /// <summary>
    /// Two vectors count as equal within 0.01 world units; on failure the message shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not {expected}");

    static void RemoveAll(params Disease[] diseases)
    {
        foreach (var d in diseases)
        {
            // The count is read once per kind and that many removals follow, so a count of zero or
            // below removes nothing.
            for (int n = Spawn.GetDiseaseCount(d); n > 0; n--)
            {
                Spawn.RemoveDeseaseInList(d);
            }
        }
    }

    /// <summary>
    /// The player drags the object onto a tooth (or another world point), holding it there that
    /// long.
    /// </summary>
    static void DragTo(string path, int tooth, float hold = 0) => DragTo(path, Cabinet.Tooths[tooth].transform.position, hold);

    /// <summary>
    /// The world point goes through the main camera's WorldToScreenPoint, since Host.Drag drops at
    /// a screen point.
    /// </summary>
    static void DragTo(string path, Vector3 world, float hold = 0) => Host.Drag(Host.Find(path), Camera.main.WorldToScreenPoint(world), hold);

    /// <summary>
    /// The level's end: the office is told the treatment is over ("Final") and is loaded again.
    /// </summary>
    static void AssertVisitEnded()
    {
        Assert.Equal("Final", BufferManager.GetVar(BufferManager.Vars.Cabitet));
        Assert.Equal("DentistsCabinetPatients", Host.ActiveScene);
    }

    [Fact]
    public void LevelOneIsTreatedThroughTheSyringeDrillFillingAndLampToTheFinalVisit()
    {
        Office("Cat", "Start");
        Chair(1);
        Host.Run(2);
        // Single fails the test unless level 1 zooms to exactly one tooth.
        int tooth = Spawn.ToothsToZoom.Single();
        int debris = Spawn.GarbageIndexes[0];
        DragTo("Probe/ProbeTool", debris);
        Assert.False(Cabinet.Tooths[debris].Debris.activeSelf);
        Assert.Equal(0, Spawn.GetDiseaseCount(Disease.Garbage));

        // First(p => p) uses Object's bool conversion, so the first anaesthesia point that is
        // neither null nor destroyed is picked.
        DragTo("Syringe/SyringeTool", Spawn.AnastesiaPoints.First(p => p).transform.position);
        Host.Run(2);
        // Drill, filling, then lamp, each dropped on the zoomed tooth; a later test shows that any
        // other order is refused.
        DragTo("Drill/Tool", tooth);
        DragTo("Sailprobe/Tool", tooth);
        DragTo("Lighter/Tool", tooth);
        // Twelve seconds cover the end of the level and the load back to the office.
        Host.Run(12);

        Assert.Equal(0, Spawn.GetDiseaseCount(Disease.Caries));
        // Finishing level 1 saves level 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        AssertVisitEnded();
    }

    [Fact]
    public void LevelThreeIsTreatedThroughTheBrushProbeSyringeAndImplantToTheFinalVisit()
    {
        Office("Pig", "Start");
        Chair(3);
        Host.Run(2);
        // Single fails the test unless level 3 has exactly one black tooth.
        int black = Spawn.GymIndexes.Single();

        // ToList copies the indexes, so the loop is not broken if brushing takes a tooth out of
        // the list while it runs.
        foreach (int i in Spawn.YellowIndexes.ToList())
        {
            DragTo("Toothbrush/Brush", i, 1);
        }
        foreach (int i in Spawn.GarbageIndexes.ToList())
        {
            DragTo("Probe/ProbeTool", i);
        }
        // The black tooth gets the anaesthesia before the implant is dropped on it.
        DragTo("Syringe/SyringeTool", black);
        Host.Run(1);
        DragTo("ImplantsNapkin/Implant", black);
        Host.Run(1);
        Assert.Equal(0, Spawn.GetDiseaseCount(Disease.Black));
        // Ten more seconds let the level end and the office load again; finishing level 3 saves
        // level 4.
        Host.Run(10);

        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        AssertVisitEnded();
    }

    [Fact]
    public void LevelWithNoToothToTreatEndsRightAfterTheAnaesthesia()
    {
        Office("Cat", "Start");
        Chair(1);
        Spawn.ToothsToZoom.Clear();             // as when the level rolls no decayed tooth
        Host.Run(2);

        DragTo("Syringe/SyringeTool", Spawn.AnastesiaPoints.First(p => p).transform.position);
        // Nothing is dropped after the syringe, yet the visit still ends within these twelve
        // seconds.
        Host.Run(12);

        AssertVisitEnded();
    }

    [Fact]
    public void DecayedToothTakesTheDrillThenTheFillingThenTheLampInThatOrderOnly()
    {
        // Here the chair scene is loaded without the office, because the visit's end is not
        // checked.
        Chair(1);
        // ShowMinigame is called directly instead of going through the syringe drag that the full
        // visits use.
        Spawn.ShowMinigame();
        Host.Run(2);
        int tooth = Spawn.ToothsToZoom.Single();

        // Lamp and filling before the drill change nothing, so the tooth is still the only one
        // listed as decayed.
        DragTo("Lighter/Tool", tooth);
        DragTo("Sailprobe/Tool", tooth);
        Assert.Equal(new[] { tooth }, Spawn.CariesIndexes);
        DragTo("Drill/Tool", tooth);
        // After the drill the lamp is still refused; at this point the tooth is listed in
        // SealIndexes.
        DragTo("Lighter/Tool", tooth);
        Assert.Equal(new[] { tooth }, Spawn.SealIndexes);
        // The filling alone treats nothing; the lamp after it lists the tooth as treated and
        // brings the caries count to zero.
        DragTo("Sailprobe/Tool", tooth);
        Assert.Empty(Spawn.TreatedTooths);
        DragTo("Lighter/Tool", tooth);
        Assert.Equal(new[] { tooth }, Spawn.TreatedTooths);
        Assert.Equal(0, Spawn.GetDiseaseCount(Disease.Caries));
    }

    [Fact]
    public void EachAnaesthesiaPointCountsOnceAndTheLastBringsTheMinigameTools()
    {
        Chair(4);
        // Clearing these three kinds is what turns the syringe active on level 4, as the
        // parts-minigame test below checks.
        RemoveAll(Disease.Bacteries, Disease.Smell, Disease.Yellow);
        Host.Run(2);
        var syringe = Get<Syringe>("Syringe/SyringeTool");

        DragTo("Syringe/SyringeTool", Spawn.AnastesiaPoints[0].transform.position);
        Host.Run(1);
        // The same point used twice, a second apart, still counts as one.
        DragTo("Syringe/SyringeTool", Spawn.AnastesiaPoints[0].transform.position);
        Assert.Equal(1, Spawn.SyringePoints);
        Assert.False(Host.Find("Drill").activeSelf);
        // The second point finishes the anaesthesia: the syringe is disabled, the drill shows and
        // alerts are allowed.
        DragTo("Syringe/SyringeTool", Spawn.AnastesiaPoints[1].transform.position);
        Assert.Equal(InstrumentsStates.Disabled, syringe.State);
        Assert.True(Host.Find("Drill").activeSelf);
        Assert.True(Spawn.canAlert);
    }

    [Fact]
    public void OnlyAToothPartLetGoOverABrokenToothMendsIt()
    {
        Chair(5);
        Spawn.ShowMinigame();
        Spawn.ShowPartsNapkin();
        Host.Run(2);
        // The second broken tooth is used here; the first is checked further down to be tooth 0.
        int tooth = Spawn.BrokenIndexes[1];
        var sprite = Cabinet.Tooths[tooth].GetComponent<SpriteRenderer>();

        // The drill leaves a broken tooth broken.
        DragTo("Drill/Tool", tooth);
        Assert.Equal(Cabinet.Tooths[tooth].BrokenSprite, sprite.sprite);
        // Part0 let go over the tooth mends it and lists it as treated, with one partless tooth
        // left.
        DragTo("PartsNapkin/Part0", tooth);
        Assert.NotEqual(Cabinet.Tooths[tooth].BrokenSprite, sprite.sprite);
        Assert.Equal(new[] { tooth }, Spawn.TreatedTooths);
        Assert.Equal(1, Spawn.GetDiseaseCount(Disease.Partless));

        // Part2's way onto tooth 0 runs over tooth 1 after it touches tooth 0, and leaves it again.
        Assert.Equal(0, Spawn.BrokenIndexes[0]);
        // The part is held half a second over tooth 0 before it is let go.
        DragTo("PartsNapkin/Part2", 0, 0.5f);
        Assert.Equal(0, Spawn.GetDiseaseCount(Disease.Partless));
    }

    [Fact]
    public void PlainVisitShowsThePickedPatientOpensItsMouthThenLoadsTheChair()
    {
        Office("Cat", "Start");

        // The Patients children are read through the Transform enumerator, and only the Cat child
        // may be active.
        Assert.Equal(new[] { "Cat" }, Host.Find("Patients").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Host.Run(6);
        // Expected log order: sound hp-9, Peppa's Talk trigger, the Cat's MouthOpen trigger, then
        // the exact scene-load line for the chair.
        Assert.True(At("sound 'hp-9'") < At("Animator Peppa: trigger Talk"));
        Assert.True(At("Animator Peppa: trigger Talk") < At("Animator Cat: trigger MouthOpen"));
        Assert.True(At("Animator Cat: trigger MouthOpen") < Host.Lines.IndexOf("Scene loaded: DentistsCabinet"));
        Assert.Equal("DentistsCabinet", Host.ActiveScene);
    }

    [Fact]
    public void FinalVisitSmilesThenThePriceBoardSpeaksAndThePatientLeavesAfterTheAdvice()
    {
        Office("Pig", "Final");
        var smile = Get<Patient>("Patients/Pig").Smile;
        var board = Host.Find("Price").transform;

        // On a final visit the patient starts in Joy with its smile shown, and the smile is gone
        // after 3.1 seconds.
        Assert.Equal("Joy", Get<Animator>("Patients/Pig").CurrentState);
        Assert.True(smile.enabled);
        Host.Run(3.1f);
        Assert.False(smile.enabled);

        // The price-board sequence is started by hand here.
        Get<DentistsCabinetFirst>("DentistsCabinetFirst").PeppaLookAtAndTalk();
        Host.Run(2.1f);
        Assert.True(Get<SpriteRenderer>("Fader").enabled);
        // After 2.1 seconds the board is down at (-2.52, 0.1), the fader is on and hp-44 has
        // played.
        Near(new Vector3(-2.52f, 0.1f), board.position);
        Assert.True(Logged("sound 'hp-44'"));

        Host.Run(3);
        // Three seconds later the board is back up at y 10.17 and the fader is off.
        Near(new Vector3(-2.52f, 10.17f), board.position);
        Assert.False(Get<SpriteRenderer>("Fader").enabled);
        // Any one of the sounds hp-27 to hp-32 passes this check.
        Assert.Contains(Host.Lines, l => new[] { "27", "28", "29", "30", "31", "32" }.Any(n => l.Contains("sound 'hp-" + n + "'")));
        Assert.True(Logged("Animator Pig: trigger GoAway"));
    }

    [Fact]
    public void LevelSpawnCountsEveryMarkedToothAndSlidesTheLevelsNapkinsIn()
    {
        Chair(6);
        var teeth = Cabinet.Tooths;
        // Assert.Equal compares the dictionaries by content; after one black tooth is removed, the
        // snapshot reads one more than the live count, so it is a separate copy taken at spawn.
        var snapshot = (Dictionary<Disease, int>)BufferManager.GetVar(BufferManager.Vars.Deseases);

        // Each count must equal the number of teeth marked that way; a stained tooth is one that
        // is not black and has a blue channel below 1.
        Assert.Equal(teeth.Count(t => t.IsBlack), Spawn.GetDiseaseCount(Disease.Black));
        Assert.Equal(teeth.Count(t => t.GetComponent<SpriteRenderer>().sprite == t.BrokenSprite), Spawn.GetDiseaseCount(Disease.Partless));
        Assert.Equal(teeth.Count(t => t.CariesSpot.activeSelf), Spawn.GetDiseaseCount(Disease.Caries));
        Assert.Equal(teeth.Count(t => t.Debris.activeSelf), Spawn.GetDiseaseCount(Disease.Garbage));
        Assert.Equal(teeth.Count(t => !t.IsBlack && t.GetComponent<SpriteRenderer>().color.b < 1), Spawn.GetDiseaseCount(Disease.Yellow));
        // Level 6 has four germs and two smells.
        Assert.Equal(4, Spawn.GetDiseaseCount(Disease.Bacteries));
        Assert.Equal(2, Spawn.GetDiseaseCount(Disease.Smell));
        Assert.Equal(Spawn.SpawnedDesease, snapshot);
        Spawn.RemoveDeseaseInList(Disease.Black);
        Assert.Equal(Spawn.GetDiseaseCount(Disease.Black) + 1, snapshot[Disease.Black]);

        Host.Run(2);
        // The napkins for level 6 in this order, each at its aligned position after two seconds.
        Assert.Equal(new[] { "Probe", "Dandruff", "SalivaI", "Toothbrush", "Spray", "Syringe" }, Cabinet.Napkins.Select(n => n.name));
        foreach (var napkin in Cabinet.Napkins)
        {
            Near(napkin.GetComponent<GR_Alignment>().GetAlignedPosition(), napkin.position);
        }
    }

    [Fact]
    public void PartsMinigameStartsOnceOnlyDecayedAndBrokenTeethAreLeft()
    {
        Chair(4);
        Host.Run(2);
        var syringe = Cabinet.Syringe.GetChild(0).GetComponent<Syringe>();
        RemoveAll(Disease.Bacteries, Disease.Smell);
        // One frame after the germs and smells are gone, the stains are still there, so the
        // syringe stays disabled.
        Host.Frame();
        Assert.Equal(InstrumentsStates.Disabled, syringe.State);

        RemoveAll(Disease.Yellow);
        Host.Frame();
        // Once the stains are gone too, one frame turns the syringe active and plays hp-33.
        Assert.Equal(InstrumentsStates.Active, syringe.State);
        Assert.True(Logged("sound 'hp-33'"));
        Host.Run(2);
        // The syringe slides to its aligned place, and every napkin goes back to its start.
        Near(Cabinet.Syringe.GetComponent<GR_Alignment>().GetAlignedPosition(), Cabinet.Syringe.position);
        foreach (var napkin in Cabinet.Napkins)
        {
            Near(napkin.GetComponent<GR_Alignment>().StartPosition, napkin.position);
        }
        Host.Run(3);
        // Five seconds after the syringe turns active, its text is hidden.
        Assert.False(Host.Find("Canvas/SyringeText").activeSelf);
    }

    [Fact]
    public void NextToothCameraGoesToTheToothAndItsHintPlaysAfterSevenIdleSeconds()
    {
        Chair(6);
        // Alerts are switched on by hand so that the hint can play.
        Spawn.canAlert = true;
        Spawn.MoveCameraToNext();
        Host.Run(2);
        var tooth = Cabinet.Tooths[Spawn.ToothsToZoom[0]].transform.position;
        // The camera stands over the first tooth to zoom to, at z -150.
        Near(new Vector3(tooth.x, tooth.y, -150), Camera.main.transform.position);
        Near(Get<StatusIcons>("MainCamera/NextPoint").StartPoint, Host.Find("MainCamera/NextPoint").transform.localPosition);

        // The tap at 4.5 seconds restarts the idle count: 6.5 seconds after it no hint has played,
        // and at 7.1 seconds hp-36 has.
        Host.Run(4.5f);
        Host.PointerDown(Vector2.zero);
        Host.PointerUp(Vector2.zero);
        Host.Run(6.5f);
        Assert.False(Logged("sound 'hp-36'"));
        Host.Run(0.6f);
        Assert.True(Logged("sound 'hp-36'"));
    }

    [Fact]
    public void WaterBreakRinsesTheTeethThenResumesTheMinigame()
    {
        // A fixed seed makes the level's random rolls repeat from run to run.
        UnityEngine.Random.InitState(15);
        Chair(5);
        Spawn.ShowMinigame();
        // Four moves to the next tooth; the fourth starts the water break, which turns the lamp
        // off.
        for (int i = 0; i < 4; i++)
        {
            Spawn.MoveCameraToNext();
            Host.Run(2.5f);
        }
        Assert.False(Get<SpriteRenderer>("Lamp").enabled);

        // After eleven seconds of rinsing, the water tool and its indicator are off, and the lamp,
        // alerts and drill are back.
        Host.Run(11);
        Assert.True(Logged("sound 'hp-41'"));
        Assert.True(Spawn.hasDamped);
        Assert.Equal(InstrumentsStates.Disabled, Get<Water>("Water/WaterTool").State);
        Assert.False(Get<UnityEngine.UI.Image>("Canvas/WaterIndicator").enabled);
        Assert.True(Get<SpriteRenderer>("Lamp").enabled);
        Assert.True(Spawn.canAlert);
        Assert.True(Host.Find("Drill").activeSelf);
    }

    [Fact]
    public void ClearingTheGermsOfLevelTwoSavesLevelThreeAndOpensTheFinalVisit()
    {
        Office("Puma", "Start");
        Chair(2);
        Host.Run(2);
        for (int i = 1; i <= 4; i++)
        {
            // Level 2 has four germs, Germ1 to Germ4, and each is clicked once.
            Host.Click(Host.Find("Germs/Germ" + i));
        }
        Host.Run(10);

        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        AssertVisitEnded();
        // Back in the office, the patient is in its Joy state.
        Assert.Equal("Joy", Get<Animator>("Patients/Puma").CurrentState);
    }

    [Fact]
    public void TappedGermDiesWhereTappedAndTheLastOnePutsTheZapperAway()
    {
        Chair(4);
        var germ = Host.Find("Germs/Germ2");
        var at = germ.transform.position;
        var zapper = Cabinet.Dandruff.GetChild(0).GetComponent<Dandruff>();

        Host.Click(germ);
        // The germ is gone at once, because the host's Destroy does not wait for the end of the
        // frame.
        Assert.Null(Host.Find("Germs/Germ2"));
        Assert.Equal(3, Spawn.GetDiseaseCount(Disease.Bacteries));
        // The bolt appears at the germ's x and y, at z -50.
        Near(new Vector3(at.x, at.y, -50), Host.Find("LightningBolt").transform.position);
        Assert.True(Logged("sound 'BacteryKill'"));
        Host.Click(Host.Find("Germs/Germ1"));
        Host.Click(Host.Find("Germs/Germ3"));
        // The zapper is still in use after three germs and is disabled by the fourth.
        Assert.NotEqual(InstrumentsStates.Disabled, zapper.State);
        Host.Click(Host.Find("Germs/Germ4"));
        Assert.Equal(InstrumentsStates.Disabled, zapper.State);
    }

    [Fact]
    public void GermBeginsWanderingAndAnimating()
    {
        Chair(2);
        var germ = Get<Bacterium>("Germs/Germ1");
        var start = germ.transform.position;

        Host.Run(1);
        float moved = Vector3.Distance(start, germ.transform.position);
        // One second of wandering covers between 0.5 and 1.4 units.
        Assert.InRange(moved, 0.5f, 1.4f);
        Assert.True(germ.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void SprayedSmellCloudFadesAndGoesAwayBelowThirty()
    {
        Chair(4);
        Host.Run(2.1f);
        var cloud = Get<SmellsCloud>("Smell1");
        var particles = cloud.GetComponent<ParticleSystem>();
        // The cloud is started by hand and the spray head is put right on it.
        cloud.Begin();
        Host.Find("Spray/head").transform.position = cloud.transform.position;

        Host.Run(2);
        // After two seconds the emission rate is between 30 and 45, not yet below thirty, so the
        // cloud stays.
        Assert.InRange(particles.emission.rate.constantMax, 30, 45);
        Assert.True(cloud.gameObject.activeSelf);
        // In 1.5 more seconds the rate falls below thirty: the cloud hides and its smell is taken
        // off, leaving one.
        Host.Run(1.5f);
        Assert.False(cloud.gameObject.activeSelf);
        Assert.Equal(1, Spawn.GetDiseaseCount(Disease.Smell));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BrushWhitensAStainedToothOnceUnlessDisabled(bool disabled)
    {
        Chair(3);
        Host.Run(2.1f);
        var brush = Get<InstrumentState>("Toothbrush/Brush");
        var tooth = Cabinet.Tooths[Spawn.YellowIndexes[0]];
        int stained = Spawn.GetDiseaseCount(Disease.Yellow);
        if (disabled)
        {
            brush.State = InstrumentsStates.Disabled;
        }

        // The brush is moved onto the tooth directly, with no drag.
        brush.transform.position = tooth.transform.position;
        Host.Run(2);
        // The blue channel is 1 once whitened and stays 0.35 when the brush is disabled, compared
        // to three decimals.
        Assert.Equal(disabled ? 0.35f : 1, tooth.GetComponent<SpriteRenderer>().color.b, 3);
        Assert.Equal(disabled ? stained : stained - 1, Spawn.GetDiseaseCount(Disease.Yellow));
    }

    [Fact]
    public void DraggedImplantIsFullSizeThenGoesBackSmallWithItsShadow()
    {
        Chair(2);
        var implant = Get<ImplantMovable>("ImplantsNapkin/Implant");
        var shadow = Host.Find("ImplantsNapkin/Implant/Shadow");
        // The event data stays at zero, so the implant's place while dragging comes from the
        // pointer set by PointerMove.
        var data = new PointerEventData();
        // The implant's resting scale is 0.65.
        Assert.Equal(0.65f, implant.transform.localScale.x, 3);

        Host.PointerDown(Camera.main.WorldToScreenPoint(implant.transform.position));
        implant.OnBeginDrag(data);
        Host.PointerMove(Camera.main.WorldToScreenPoint(new Vector3(0, -1)));
        implant.OnDrag(data);
        Assert.Equal(1f, implant.transform.localScale.x, 3);
        Assert.False(shadow.activeSelf);
        Near(new Vector3(0, -1), implant.transform.position);

        implant.OnEndDrag(data);
        Assert.Equal(0.65f, implant.transform.localScale.x, 3);
        // It shrinks at once but travels back: at 0.5 seconds the shadow is still hidden, and by
        // 1.1 seconds the implant is at its parent with the shadow shown and OnRoad false.
        Host.Run(0.5f);
        Assert.False(shadow.activeSelf);
        Host.Run(0.6f);
        Near(implant.transform.parent.position, implant.transform.position);
        Assert.True(shadow.activeSelf);
        Assert.False(implant.OnRoad);
    }

    [Fact]
    public void JoySmileShowsOnEnterAndHidesWhenAnotherStateTakesOver()
    {
        Load("DentistsCabinetPatients");
        var cat = Get<Animator>("Patients/Cat");
        var smile = Get<Patient>("Patients/Cat").Smile;

        // Joy shows the smile, and any other trigger hides it again.
        cat.SetTrigger("Joy");
        Assert.True(smile.enabled);
        cat.SetTrigger("GoAway");
        Assert.False(smile.enabled);
    }

    [Fact]
    public void NextToothSkipsTreatedTeethAndSendsTheButtonAwayWhenAllAreTreated()
    {
        Chair(6);
        var zoom = Spawn.ToothsToZoom;
        var button = Get<StatusIcons>("MainCamera/NextPoint");
        // The first two zoom teeth are marked treated, so the camera skips to the third.
        Spawn.TreatedTooths.AddRange(zoom.Take(2));

        Spawn.MoveCameraToNext();
        Host.Run(2);
        // The camera stands 150 units in front of the third tooth, at z -150.
        Near(Cabinet.Tooths[zoom[2]].transform.position, Camera.main.transform.position + new Vector3(0, 0, 150));

        // With every zoom tooth treated, the next move sends the button to its EndPoint.
        Spawn.TreatedTooths.AddRange(zoom.Skip(2));
        Spawn.MoveCameraToNext();
        Host.Run(1);
        Near(button.EndPoint, button.transform.localPosition);
    }

    [Theory]
    [InlineData(3, 3, false)]
    [InlineData(4, 3, true)]
    [InlineData(4, 2, false)]
    public void WaterBreakComesOnTheFourthMoveOnlyWithMoreThanTwoTeethLeft(int moves, int left, bool breaks)
    {
        Chair(6);
        // Marks all but left teeth treated: if six are listed and left is 3, the first three are
        // marked.
        Spawn.TreatedTooths.AddRange(Spawn.ToothsToZoom.Take(Spawn.ToothsToZoom.Count - left));
        for (int i = 0; i < moves; i++)
        {
            Spawn.MoveCameraToNext();
        }
        // The lamp being off shows a water break: it comes with 4 moves and 3 teeth left, but not
        // with 3 moves, or with 4 moves and only 2 left.
        Assert.Equal(breaks, !Get<SpriteRenderer>("Lamp").enabled);
    }

    [Fact]
    public void DiseaseCountsFollowAddsAndRemovesAndTheLevelEndsAtZero()
    {
        Chair(2);
        Host.Run(2);
        Spawn.AddDeseaseInList(Disease.Caries);
        Spawn.AddDeseaseInList(Disease.Caries);
        Spawn.RemoveDeseaseInList(Disease.Caries);
        Spawn.RemoveDeseaseInList(Disease.Smell);
        Assert.Equal(1, Spawn.GetDiseaseCount(Disease.Caries));
        // Counts are not held at zero: level 2 has no smell, so one removal gives -1.
        Assert.Equal(-1, Spawn.GetDiseaseCount(Disease.Smell));

        // Three of the four germs are removed; with one still counted, the zapper napkin stays in
        // its aligned place.
        for (int i = 0; i < 3; i++)
        {
            Spawn.RemoveDeseaseInList(Disease.Bacteries);
        }
        Host.Run(2.1f);
        Near(Cabinet.Dandruff.GetComponent<GR_Alignment>().GetAlignedPosition(), Cabinet.Dandruff.position);
        // Taking the caries count from 1 to 0 sends the zapper napkin back to its start, though
        // one germ is still counted.
        Spawn.RemoveDeseaseInList(Disease.Caries);
        Host.Run(2.1f);
        Near(Cabinet.Dandruff.GetComponent<GR_Alignment>().StartPosition, Cabinet.Dandruff.position);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(9, false)]
    public void LevelsPastSevenReplayThreeToSevenAndLevelsBelowOnePlayTheSecond(int level, bool second)
    {
        // Level 0 plays as level 2, with emptyMode on, four germs and no probe; level 9 replays a
        // level from three to seven and gets the toothbrush.
        Chair(level);
        Assert.Equal(second, Spawn.emptyMode);
        Assert.Equal(second, Spawn.GetDiseaseCount(Disease.Bacteries) == 4 && !Cabinet.Napkins.Contains(Cabinet.Probe));
        Assert.Equal(!second, Cabinet.Napkins.Contains(Cabinet.Toothbrush));
    }

    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(1, 0, false)]
    [InlineData(1, 1, true)]
    public void ImplantsNapkinHidesOnlyWithoutBlackTeeth(int added, int removed, bool hides)
    {
        Chair(2);
        for (int i = 0; i < added; i++)
        {
            Spawn.AddDeseaseInList(Disease.Black);
        }
        for (int i = 0; i < removed; i++)
        {
            Spawn.RemoveDeseaseInList(Disease.Black);
        }
        // The napkin is first placed at y 3.57; hiding moves it to y 7 within 1.1 seconds only
        // when the black count is back at zero, as with one added and one removed.
        Spawn.ImplantsNapkin.localPosition = new Vector3(3, 3.57f, 0);

        Spawn.HideImplantsNapkin();
        Host.Run(1.1f);
        Assert.Equal(hides ? 7 : 3.57f, Spawn.ImplantsNapkin.localPosition.y, 2);
    }
}
