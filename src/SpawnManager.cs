/*
 * Sets up one randomized dental level and then tracks how its teeth are treated. LevelSpawn reads
 * the saved level number and runs one Level_n method. That method places napkins and, through the
 * DentistsCabinet singleton, marks teeth by index (0–23) as black, broken, caries, yellow or
 * garbage. A copy of the disease counts then goes to BufferManager, and only after that does
 * Update run. Within this class, SpawnedDesease and TotalDeseases change only in AddDeseaseInList
 * and RemoveDeseaseInList, and Update compares that total with the spawn-time CariesCounter and
 * BrokenCounter to finish the level or start the parts minigame. Caries teeth move from
 * CariesIndexes to SealIndexes to LightIndexes, MoveCameraToNext walks ToothsToZoom to pick the
 * next tooth and its idle voice hint, and after the fourth move a water phase (WaterStart,
 * WaterDamping, WaterEnd) can interrupt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Singleton set in Awake; most other scripts reach it through SpawnManager.Instance, and it
/// reaches the rest of the scene through DentistsCabinet.Instance and
/// CameraAspectBehaviour.Instance.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public Light lightTemp;
    public WaterHead waterHead;
    /// <summary>
    /// Stays false until LevelSpawn has filled the lists and counters, so Update ignores the frames
    /// before the level exists.
    /// </summary>
    private bool wasStart = false;
    /// <summary>
    /// Chosen in MoveCameraToNext from the current tooth's stage and replayed by ShowAlert each
    /// time the idle timer runs out.
    /// </summary>
    private alertType type;
    /// <summary>
    /// Enables the idle timer in Update; WaterStart and HideMinigameNapkin clear it, and WaterEnd
    /// sets it again.
    /// </summary>
    public bool canAlert = false;
    /// <summary>
    /// Set only by Level_n1; together with nonCariesMode it keeps Update from ever starting the
    /// parts minigame.
    /// </summary>
    public bool emptyMode = false;
    /// <summary>
    /// When true, Update ends the level once TotalDeseases reaches zero, RemoveGym deactivates the
    /// syringe after the last black tooth, and the parts minigame never starts.
    /// </summary>
    public bool nonCariesMode = false;
    /// <summary>
    /// Seconds left before the next voice hint; mouse activity and every camera move reset it to 7.
    /// </summary>
    private float timeToNextAlert;
    /// <summary>
    /// Handle of the running caries highlight, kept so PlayCariesParticles and StopCariesParticles
    /// can stop that exact coroutine.
    /// </summary>
    private Coroutine cariesParticles;
    public GameObject SyringeText;
    public Transform SalivasNapkin;
    public Transform SalivasInstrument;
    /// <summary>
    /// Level_n0 destroys one of the two indicators, so code that uses them tests each for null
    /// first.
    /// </summary>
    public ParticleSystem Indicator1;
    public ParticleSystem Indicator2;

    private DentistsCabinet MainManager;
    /// <summary>
    /// Starts at 2, Level_n0 lowers it to 1 when it places a caries tooth, and DereaseSyringePoints
    /// counts it down.
    /// </summary>
    [HideInInspector] public int SyringePoints = 2;
    [HideInInspector] public bool hasDamped;
    private float dampingAmount;

    //SpawnToothsSection___
    public GameObject[] AnastesiaPoints;
    /// <summary>
    /// Set to the number of black teeth a level spawns and counted down by DecreaseBlack, which
    /// brings in the implants napkin at zero.
    /// </summary>
    [HideInInspector]
    public int BlackToothsCount;
    /// <summary>
    /// Count per disease type, filled only through AddDeseaseInList and RemoveDeseaseInList; a type
    /// never added reads as 0 in GetDiseaseCount.
    /// </summary>
    public Dictionary<Disease, int> SpawnedDesease;

    /// <summary>
    /// Tooth indices per state. A caries tooth moves from CariesIndexes to SealIndexes to
    /// LightIndexes. ToothsToZoom is the ordered camera route of caries and broken teeth, and
    /// TreatedTooths marks entries of that route to skip.
    /// </summary>
    public List<int>
        CariesIndexes,
        GarbageIndexes,
        GymIndexes,
        BrokenIndexes,
        YellowIndexes,
        ToothsToZoom,
        TreatedTooths,
        SealIndexes,
        LightIndexes;

    /// <summary>
    /// Counts successful camera moves; the water phase in MoveCameraToNext fires only when it
    /// equals exactly 4, so at most once per level.
    /// </summary>
    private int countToDamping;

    /// <summary>
    /// Position in ToothsToZoom where the next search starts; it wraps to 0 past the end.
    /// </summary>
    private int nextIndex = 0;
    /// <summary>
    /// Running total of all diseases still present; Update compares it with CariesCounter +
    /// BrokenCounter and with zero.
    /// </summary>
    private int TotalDeseases;
    private int CariesCounter;
    private int BrokenCounter;
    /// <summary>
    /// Captured in Start from BracketsNapkins[4]'s aligned position and used by WaterStart as the
    /// water napkin's target.
    /// </summary>
    private Vector3 newWaterPosition;

    /// <summary>
    /// Singleton
    /// </summary>
    public static SpawnManager Instance;

    //NapkinsSection___
    public Transform NextNapkin;
    public Transform PrevNapkin;
    public Transform ImplantsNapkin;
    public Transform PartsNapkin;
    public SmellsCloud cloud1;
    public SmellsCloud cloud2;
    /// <summary>
    /// One-shot guards so the level-end branch, the parts minigame and ShowBrackets each run at
    /// most once.
    /// </summary>
    private bool isDone;
    private bool isPartsShown;
    private bool isBracketsShown;
    /// <summary>
    /// Updated after each caries spawn to the current ToothsToZoom count, so it also includes the
    /// broken teeth added before the caries loop.
    /// </summary>
    public int SailCount;

    /// <summary>
    /// HideLastInstruments and WaterStart slide entries 0–2 off to the left and the rest to the
    /// right; index 4 is the one WaterStart leaves in place, and HideLastInstruments also uses
    /// index 5.
    /// </summary>
    public List<Transform> LastInstruments;
    public List<Transform> BracketsNapkins;
    public List<Bacterium> Bacteriums;

    //методы______
    private void Awake()
    {
        // Created here rather than in a field initializer so it exists before any other object's
        // Start can report a disease through AddDeseaseInList.
        SpawnedDesease = new Dictionary<Disease, int>();

        Instance = this;
        // Relies on DentistsCabinet.Instance already being set when this Awake runs; otherwise
        // MainManager stays null and every level method fails.
        MainManager = DentistsCabinet.Instance;
    }

    private void Start()
    {
        // LevelSpawn waits one frame before spawning, so the line below and the Start of the
        // scene's other active objects run first.
        StartCoroutine(LevelSpawn());
        // Requires BracketsNapkins to have at least five entries.
        newWaterPosition = BracketsNapkins[4].GetComponent<GR_Alignment>().GetAlignedPosition();
    }

    /// <summary>
    /// Builds a fixed-size mix of diseases: two black teeth, five broken teeth, then a random split
    /// of the rest among yellow, caries and garbage.
    /// </summary>
    private IEnumerator DelayedSpawn()
    {
        yield return null;
        
        // Rejection sampling. It draws from 0–19 (Unity's int Random.Range excludes the maximum),
        // redrawing when it gets 9, 10, 11 or an index already chosen, so the black teeth are
        // distinct.
        for (int i = 0; i < 2; i++)
        {
            int counter = 0;

            do
            {
                counter = Random.Range(0, 20);

            } while (counter == 9 ||
                     counter == 10 ||
                     counter == 11 ||
                     GymIndexes.Contains(counter));

            GymIndexes.Add(counter);
        }

        MainManager.SpawnBlack(new int[] { GymIndexes[0], GymIndexes[1] });


        // Broken teeth come from 0–23 and avoid black teeth and earlier picks; with at most 2
        // black teeth there are always free indices left.
        for (int i = 0; i < 5; i++)
        {
            int counter;

            do
            {
                counter = Random.Range(0, 24);

            } while (GymIndexes.Contains(counter) || BrokenIndexes.Contains(counter));

            BrokenIndexes.Add(counter);
        }
        MainManager.SpawnBroken(new int[] { BrokenIndexes[0], BrokenIndexes[1], BrokenIndexes[2], BrokenIndexes[3], BrokenIndexes[4] });

        // Each remaining tooth gets yellow with chance 1/3, caries with 1/3, or nothing.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i))
                continue;

            int rndNum = Random.Range(0, 3);

            if (rndNum == 0)
            {
                MainManager.SpawnYellow(i);
                YellowIndexes.Add(i);
            }

            else if (rndNum == 1)
            {
                MainManager.SpawnCaries(i);
                CariesIndexes.Add(i);
            }
        }

        // Garbage skips black and yellow teeth and indices 9, 10 and 22 but not caries or broken
        // teeth, so those can also carry garbage; each eligible tooth gets it with chance 2/3.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 3);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbage(i);
                GarbageIndexes.Add(i);
            }
        }
    }

    /// <summary>
    /// Entry point of the level. Picks a level method, snapshots the disease counts for other
    /// scenes, and then opens Update.
    /// </summary>
    private IEnumerator LevelSpawn()
    {
        // Resumes on the next frame, after the Start methods of the scene's other active objects
        // have run.
        yield return null;

        int levelNum = ProgressManager.GetLevel();

        // Levels past 7 replay a random one of levels 3–7, because the int Random.Range(3, 8)
        // yields 3 to 7. For example, level 12 might become 5, which runs Level_n4.
        if (levelNum > 7)
        {
            levelNum = Random.Range(3, 8);
        }

        // Level number n runs Level_n(n-1); 0, negative and any other unmatched value fall through
        // to Level_n1.
        switch (levelNum)
        {
            case 1:
                Level_n0();
                break;

            case 2:
                Level_n1();
                break;

            case 3:
                Level_n2();
                break;

            case 4:
                Level_n3();
                break;

            case 5:
                Level_n4();
                break;

            case 6:
                Level_n5();
                break;

            case 7:
                Level_n6();
                break;

            default:
                Level_n1();
                break;
        }

        // A new dictionary copies the counts, so later changes to SpawnedDesease do not alter what
        // BufferManager stores.
        Dictionary<Disease, int> dictDeseases = new Dictionary<Disease, int>(SpawnedDesease);

        int couldntFix = 0;

        dictDeseases.TryGetValue(Disease.Partless, out couldntFix);

        BufferManager.SetVar(BufferManager.Vars.Deseases, dictDeseases);

        // Only from here on does Update react, because the counters and lists are now filled.
        wasStart = true;
    }

    /// <summary>
    /// Runs last in every level method, after the napkins are added to MainManager.Napkins and
    /// registered with CameraAspectBehaviour, so repositioning and position caching see the full
    /// set.
    /// </summary>
    void ShowInstruments()
    {
        CameraAspectBehaviour.Instance.AspectReposition();
        MainManager.CashingNapkinsPosition();
        MainManager.ShowInstruments();
    }

    /// <summary>
    /// Introductory level: probe, saliva, water and syringe napkins, at most one caries tooth, and
    /// garbage-only teeth, with yellow disabled.
    /// </summary>
    public void Level_n0()
    {
        MainManager.WithoutYellow = true;
        MainManager.ChangeNapkinAlignmentPosition(MainManager.Probe, GR_Alignment.hAlignment.right, "top");
        MainManager.Napkins.Add(MainManager.Probe);
        MainManager.Probe.GetChild(0).GetComponent<Probe>().Cover();
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Probe.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.SalivaI);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.WaterStart);
        DentistsCabinet.Instance.WaterStart.GetChild(0).GetComponent<Water>().Cover();
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.WaterStart.GetComponent<GR_Alignment>(), false);

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Syringe, GR_Alignment.hAlignment.left, "bottom");
        MainManager.Napkins.Add(MainManager.Syringe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Syringe.GetComponent<GR_Alignment>(), false);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().Cover();
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = false;

        // Stops at the first eligible tooth that draws 1 out of 0–3, so the level gets at most one
        // caries tooth and possibly none. Indices 11, 22 and 23 are never chosen.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i) ||
                i == 11 || i == 22 || i == 23)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum == 1)
            {
                CariesCounter++;
                MainManager.SpawnCaries(i);
                ToothsToZoom.Add(i);
                CariesIndexes.Add(i);
                SailCount = ToothsToZoom.Count;

                // Keeps Indicator1 for a caries tooth in 0–12 and Indicator2 for 13–21. If no
                // caries tooth is drawn, both indicators survive and SyringePoints stays 2.
                if (i >= 0 && i <= 12)
                    Destroy(Indicator2.gameObject);

                else
                    Destroy(Indicator1.gameObject);

                SyringePoints = 1;
                break;
            }
        }

        // Each eligible tooth gets garbage with chance 3/4 (any draw but 0); the caries tooth is
        // not excluded.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbageOnly(i);
                GarbageIndexes.Add(i);
            }
        }

        ShowInstruments();
    }

    /// <summary>
    /// Cleaning-only level: it spawns no tooth diseases here, only initializes the bacteria and
    /// adds saliva, dandruff and water napkins in their deactivated state.
    /// </summary>
    public void Level_n1()
    {
        foreach (Bacterium bact in Bacteriums)
        {
            bact.Init();
        }

        // With both modes set, Update skips the parts minigame and ends the level through the
        // nonCariesMode branch once TotalDeseases reaches zero.
        nonCariesMode = true;
        MainManager.WithoutYellow = true;
        emptyMode = true;

        MainManager.Napkins.Add(MainManager.SalivaI);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Dandruff);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Dandruff.GetComponent<GR_Alignment>(), true);
        MainManager.Dandruff.GetChild(0).GetComponent<Dandruff>().Deactivate();

        MainManager.Napkins.Add(MainManager.WaterStart);
        DentistsCabinet.Instance.WaterStart.GetChild(0).GetComponent<Water>().Deactivate();
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.WaterStart.GetComponent<GR_Alignment>(), false);

        ShowInstruments();
    }

    /// <summary>
    /// One black tooth plus yellow and garbage and no caries; nonCariesMode makes it end when every
    /// disease is gone.
    /// </summary>
    public void Level_n2()
    {
        MainManager.WithoutYellow = false;
        nonCariesMode = true;

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Probe, GR_Alignment.hAlignment.right, "top");
        MainManager.Napkins.Add(MainManager.Probe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Probe.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.SalivaI);
        MainManager.SalivaI.GetChild(0).GetComponent<SalivaTube>().CanShowNext = true;
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Toothbrush);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Toothbrush.GetComponent<GR_Alignment>(), false);

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Syringe, GR_Alignment.hAlignment.left, "bottom");
        MainManager.Napkins.Add(MainManager.Syringe);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = true;
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Syringe.GetComponent<GR_Alignment>(), false);

        // Same rejection draw as in the other levels: one index from 0–19, never 9, 10 or 11.
        for (int i = 0; i < 1; i++)
        {
            int counter = 0;

            do
            {
                counter = Random.Range(0, 20);

            } while (counter == 9 ||
                     counter == 10 ||
                     counter == 11 ||
                     GymIndexes.Contains(counter));

            GymIndexes.Add(counter);
        }

        MainManager.SpawnBlack(new int[] { GymIndexes[0] });
        BlackToothsCount = 1;

        // A tooth turns yellow only when the draw is 2, so each eligible tooth (not 11, 22 or 23)
        // has a 1/3 chance.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i) ||
                i == 11 || i == 22 || i == 23)
                continue;

            int rndNum = Random.Range(0, 3);

            if (rndNum == 2)
            {
                MainManager.SpawnYellow(i);
                YellowIndexes.Add(i);
            }
        }

        // Garbage goes to non-yellow teeth outside 9, 10 and 22 with chance 2/3.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 3);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbage(i);
                GarbageIndexes.Add(i);
            }
        }

        ShowInstruments();
    }

    /// <summary>
    /// First level with the full treatment flow: two broken teeth and random caries, no black
    /// teeth, so the syringe starts deactivated and out of black-tooth mode.
    /// </summary>
    public void Level_n3()
    {
        foreach (Bacterium bact in Bacteriums)
        {
            bact.Init();
        }

        cloud1.Init();
        cloud2.Init();

        MainManager.WithoutYellow = false;
        nonCariesMode = false;

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Probe, GR_Alignment.hAlignment.right, "top");
        MainManager.Napkins.Add(MainManager.Probe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Probe.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Dandruff);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Dandruff.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.SalivaI);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Toothbrush);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Toothbrush.GetComponent<GR_Alignment>(), false);

        MainManager.Napkins.Add(MainManager.Spray);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Spray.GetComponent<GR_Alignment>(), false);

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Syringe, GR_Alignment.hAlignment.left, "bottom");
        MainManager.Napkins.Add(MainManager.Syringe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Syringe.GetComponent<GR_Alignment>(), false);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().Deactivate();
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = false;

        // Broken teeth avoid 22 and 23 as well as black teeth and earlier picks. Each is added to
        // ToothsToZoom so the camera route visits it.
        for (int i = 0; i < 2; i++)
        {
            int counter;

            do
            {
                counter = Random.Range(0, 24);

            } while (GymIndexes.Contains(counter) ||
                     BrokenIndexes.Contains(counter) ||
                     counter == 22 || counter == 23);

            BrokenIndexes.Add(counter);
            ToothsToZoom.Add(counter);
        }

        MainManager.SpawnBroken(new int[] { BrokenIndexes[0], BrokenIndexes[1] });
        // Fixed at spawn and never lowered here; Update uses it with CariesCounter as the disease
        // total at which the parts minigame starts.
        BrokenCounter = 2;

        // Draws 0–3 per tooth: 1 is caries (added to the camera route), 2 is yellow, and 0 or 3
        // leaves the tooth clean.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i) ||
                i == 22 || i == 23)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum == 1)
            {
                CariesCounter++;
                MainManager.SpawnCaries(i);
                ToothsToZoom.Add(i);
                CariesIndexes.Add(i);
                SailCount = ToothsToZoom.Count;
            }

            else if (rndNum == 2)
            {
                MainManager.SpawnYellow(i);
                YellowIndexes.Add(i);
            }
        }

        // Garbage-only spawns, each eligible tooth with chance 3/4, on top of any caries or broken
        // state.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbageOnly(i);
                GarbageIndexes.Add(i);
            }
        }

        ShowInstruments();
    }

    /// <summary>
    /// Three black teeth, two broken teeth, and every remaining tooth set to either caries or
    /// yellow.
    /// </summary>
    public void Level_n4()
    {
        foreach (Bacterium bact in Bacteriums)
        {
            bact.Init();
        }

        cloud1.Init();
        cloud2.Init();

        MainManager.WithoutYellow = false;
        nonCariesMode = false;

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Probe, GR_Alignment.hAlignment.right, "top");
        MainManager.Napkins.Add(MainManager.Probe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Probe.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Dandruff);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Dandruff.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.SalivaI);

        MainManager.SalivaI.GetChild(0).GetComponent<SalivaTube>().CanShowNext = true;

        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Toothbrush);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Toothbrush.GetComponent<GR_Alignment>(), false);

        MainManager.Napkins.Add(MainManager.Spray);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Spray.GetComponent<GR_Alignment>(), false);

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Syringe, GR_Alignment.hAlignment.left, "bottom");
        MainManager.Napkins.Add(MainManager.Syringe);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = true;
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Syringe.GetComponent<GR_Alignment>(), false);

        // Picks three distinct black-tooth indices from the 17 allowed in 0–19.
        for (int i = 0; i < 3; i++)
        {
            int counter = 0;

            do
            {
                counter = Random.Range(0, 20);

            } while (counter == 9 ||
                     counter == 10 ||
                     counter == 11 ||
                     GymIndexes.Contains(counter));

            GymIndexes.Add(counter);
        }

        MainManager.SpawnBlack(new int[] { GymIndexes[0], GymIndexes[1], GymIndexes[2] });
        BlackToothsCount = 3;

        for (int i = 0; i < 2; i++)
        {
            int counter;

            do
            {
                counter = Random.Range(0, 24);

            } while (GymIndexes.Contains(counter) ||
                     BrokenIndexes.Contains(counter) ||
                     counter == 22 || counter == 23);

            BrokenIndexes.Add(counter);
            ToothsToZoom.Add(counter);
        }

        MainManager.SpawnBroken(new int[] { BrokenIndexes[0], BrokenIndexes[1] });
        BrokenCounter = 2;

        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i) ||
                i == 22 || i == 23)
                continue;

            // Range 0–1, so every eligible tooth becomes caries (1) or yellow (0), each with
            // chance 1/2.
            int rndNum = Random.Range(0, 2);

            if (rndNum == 1)
            {
                CariesCounter++;
                MainManager.SpawnCaries(i);
                ToothsToZoom.Add(i);
                CariesIndexes.Add(i);
                SailCount = ToothsToZoom.Count;
            }

            if (rndNum == 0)
            {
                MainManager.SpawnYellow(i);
                YellowIndexes.Add(i);
            }
        }

        // Garbage-only spawns with chance 3/4 per eligible tooth.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbageOnly(i);
                GarbageIndexes.Add(i);
            }
        }

        ShowInstruments();
    }

    /// <summary>
    /// Four black teeth, four broken teeth, and caries, yellow or nothing for each remaining tooth.
    /// </summary>
    public void Level_n5()
    {
        foreach (Bacterium bact in Bacteriums)
        {
            bact.Init();
        }

        cloud1.Init();
        cloud2.Init();

        MainManager.WithoutYellow = false;
        nonCariesMode = false;

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Probe, GR_Alignment.hAlignment.right, "top");
        MainManager.Napkins.Add(MainManager.Probe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Probe.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Dandruff);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Dandruff.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.SalivaI);
        MainManager.SalivaI.GetChild(0).GetComponent<SalivaTube>().CanShowNext = true;
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Toothbrush);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Toothbrush.GetComponent<GR_Alignment>(), false);

        MainManager.Napkins.Add(MainManager.Spray);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Spray.GetComponent<GR_Alignment>(), false);

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Syringe, GR_Alignment.hAlignment.left, "bottom");
        MainManager.Napkins.Add(MainManager.Syringe);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = true;
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Syringe.GetComponent<GR_Alignment>(), false);

        for (int i = 0; i < 4; i++)
        {
            int counter = 0;

            do
            {
                counter = Random.Range(0, 20);

            } while (counter == 9 ||
                     counter == 10 ||
                     counter == 11 ||
                     GymIndexes.Contains(counter));

            GymIndexes.Add(counter);
        }

        MainManager.SpawnBlack(new int[] { GymIndexes[0], GymIndexes[1], GymIndexes[2], GymIndexes[3] });
        BlackToothsCount = 4;

        // Four broken teeth from 0–21, avoiding the four black ones; enough free indices always
        // remain.
        for (int i = 0; i < 4; i++)
        {
            int counter;

            do
            {
                counter = Random.Range(0, 24);

            } while (GymIndexes.Contains(counter) ||
                     BrokenIndexes.Contains(counter) ||
                     counter == 22 || counter == 23);

            BrokenIndexes.Add(counter);
            ToothsToZoom.Add(counter);
        }

        MainManager.SpawnBroken(new int[] { BrokenIndexes[0], BrokenIndexes[1], BrokenIndexes[2], BrokenIndexes[3] });
        BrokenCounter = 4;

        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i) ||
                i == 22 || i == 23)
                continue;

            // Draw 1 makes caries and 0 makes yellow, each with chance 1/3; draw 2 leaves the
            // tooth clean.
            int rndNum = Random.Range(0, 3);

            if (rndNum == 1)
            {
                CariesCounter++;
                MainManager.SpawnCaries(i);
                ToothsToZoom.Add(i);
                CariesIndexes.Add(i);
                SailCount = ToothsToZoom.Count;
            }

            if (rndNum == 0)
            {
                MainManager.SpawnYellow(i);
                YellowIndexes.Add(i);
            }
        }

        // Uses SpawnGarbage rather than SpawnGarbageOnly, with chance 3/4 per eligible tooth.
        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbage(i);
                GarbageIndexes.Add(i);
            }
        }

        ShowInstruments();
    }

    /// <summary>
    /// Hardest fixed level: five black teeth, four broken teeth, and every remaining tooth set to
    /// caries or yellow.
    /// </summary>
    public void Level_n6()
    {
        foreach (Bacterium bact in Bacteriums)
        {
            bact.Init();
        }

        cloud1.Init();
        cloud2.Init();

        MainManager.WithoutYellow = false;
        nonCariesMode = false;

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Probe, GR_Alignment.hAlignment.right, "top");
        MainManager.Napkins.Add(MainManager.Probe);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Probe.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Dandruff);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Dandruff.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.SalivaI);

        MainManager.SalivaI.GetChild(0).GetComponent<SalivaTube>().CanShowNext = true;

        CameraAspectBehaviour.Instance.AddNapkin(MainManager.SalivaI.GetComponent<GR_Alignment>(), true);

        MainManager.Napkins.Add(MainManager.Toothbrush);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Toothbrush.GetComponent<GR_Alignment>(), false);

        MainManager.Napkins.Add(MainManager.Spray);
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Spray.GetComponent<GR_Alignment>(), false);

        MainManager.ChangeNapkinAlignmentPosition(MainManager.Syringe, GR_Alignment.hAlignment.left, "bottom");
        MainManager.Napkins.Add(MainManager.Syringe);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = true;
        CameraAspectBehaviour.Instance.AddNapkin(MainManager.Syringe.GetComponent<GR_Alignment>(), false);

        // Five distinct picks from the 17 allowed indices in 0–19.
        for (int i = 0; i < 5; i++)
        {
            int counter = 0;

            do
            {
                counter = Random.Range(0, 20);

            } while (counter == 9 ||
                     counter == 10 ||
                     counter == 11 ||
                     GymIndexes.Contains(counter));

            GymIndexes.Add(counter);
        }

        MainManager.SpawnBlack(new int[] { GymIndexes[0], GymIndexes[1], GymIndexes[2], GymIndexes[3], GymIndexes[4] });
        BlackToothsCount = 5;

        for (int i = 0; i < 4; i++)
        {
            int counter;

            do
            {
                counter = Random.Range(0, 24);

            } while (GymIndexes.Contains(counter) ||
                     BrokenIndexes.Contains(counter) ||
                     counter == 22 || counter == 23);

            BrokenIndexes.Add(counter);
            ToothsToZoom.Add(counter);
        }

        MainManager.SpawnBroken(new int[] { BrokenIndexes[0], BrokenIndexes[1], BrokenIndexes[2], BrokenIndexes[3] });
        BrokenCounter = 4;

        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                BrokenIndexes.Contains(i) ||
                i == 22 || i == 23)
                continue;

            // As in Level_n4, each eligible tooth becomes caries or yellow with equal chance.
            int rndNum = Random.Range(0, 2);

            if (rndNum == 1)
            {
                CariesCounter++;
                MainManager.SpawnCaries(i);
                ToothsToZoom.Add(i);
                CariesIndexes.Add(i);
                SailCount = ToothsToZoom.Count;
            }

            if (rndNum == 0)
            {
                MainManager.SpawnYellow(i);
                YellowIndexes.Add(i);
            }
        }

        for (int i = 0; i < 24; i++)
        {
            if (GymIndexes.Contains(i) ||
                YellowIndexes.Contains(i) ||
                GarbageIndexes.Contains(i) ||
                i == 9 || i == 10 || i == 22)
                continue;

            int rndNum = Random.Range(0, 4);

            if (rndNum != 0)
            {
                MainManager.SpawnGarbage(i);
                GarbageIndexes.Add(i);
            }
        }

        ShowInstruments();
    }

    /// <summary>
    /// Per-frame checks for level completion, the start of the parts minigame and the idle voice
    /// hint.
    /// </summary>
    private void Update()
    {
        if (!wasStart)
            return;

        // In nonCariesMode the level ends the first frame the total reaches zero; isDone keeps
        // this from repeating, and saliva hides 2.5 s after the instruments.
        if (!isDone && TotalDeseases == 0)
        {
            if (nonCariesMode)
            {
                isDone = true;

                DentistsCabinet.Instance.HideInstruments();
                DOVirtual.DelayedCall(2.5f, delegate () { HideSaliva(); });
            }
        }

        // Starts the parts minigame once only caries and broken teeth are left. For example, with
        // CariesCounter 5 and BrokenCounter 2, it fires the first frame the running total drops to
        // 7. If a level spawned nothing else, it fires on the first frame.
        if (!isPartsShown
            && TotalDeseases == CariesCounter + BrokenCounter
            && !emptyMode && !nonCariesMode)
        {
            isPartsShown = true;
            StartPartsMinigame();
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            print(TotalDeseases);
        }

        //anti_rest_______________
        if (canAlert)
        {
            if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) ||
            Input.GetMouseButtonUp(0))
            {
                timeToNextAlert = 7f;
            }
        }

        if (canAlert)
        {
            timeToNextAlert -= Time.deltaTime;

            // Restarts the 7 s interval before playing, so an idle player hears the same hint
            // every 7 s.
            if (timeToNextAlert < 0)
            {
                timeToNextAlert = 7f;
                ShowAlert(type);
            }
        }
    }

    /// <summary>
    /// Turns the syringe from a napkin tool into the active tool for the parts stage and takes the
    /// other instruments away.
    /// </summary>
    public void StartPartsMinigame()
    {
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().BlackToothMode = false;
        AudioController.ReleaseSounds();
        AudioController.PlaySound("hp-33");
        // Removed from Napkins, presumably so HideInstruments below leaves the now-active syringe
        // on screen.
        MainManager.Napkins.Remove(MainManager.Syringe);
        MainManager.Syringe.GetChild(0).GetComponent<Syringe>().Activate();

        // Two nested 2.5 s delays, so the syringe text hides 5 s after the minigame starts.
        DOVirtual.DelayedCall(2.5f, delegate 
        {
            DOVirtual.DelayedCall(2.5f, delegate
            {
                SyringeText.SetActive(false);
            });

        });

        MainManager.HideInstruments();
    }

    /// <summary>
    /// Does not remove anything from ToothsToZoom; it only lists the tooth so MoveCameraToNext
    /// skips it.
    /// </summary>
    public void RemoveToothToZoom(int toothIndex)
    {
        TreatedTooths.Add(toothIndex);
    }

    /// <summary>
    /// Moves the camera to the next untreated tooth in ToothsToZoom and sets the hint type. When
    /// none are left or the route is empty, it sends the NextPoint icon to its end position
    /// instead.
    /// </summary>
    public void MoveCameraToNext()
    {
        print("a");

        if (ToothsToZoom.Count > 0 &&
            TreatedTooths.Count != ToothsToZoom.Count)
        {
            timeToNextAlert = 7f;

            // Walks forward from nextIndex, wrapping to 0, past every treated entry. For example,
            // with route [5, 12, 3], treated [12] and nextIndex 1, it skips 12 and stops at index
            // 2, tooth 3.
            while (TreatedTooths.Contains(ToothsToZoom[nextIndex]))
            {
                nextIndex++;

                if (nextIndex > ToothsToZoom.Count - 1)
                {
                    nextIndex = 0;
                }
            }

            DentistsCabinet.Instance.NextPoint.GetComponent<StatusIcons>().MoveToStart();


            Vector3 newCameraPos;

            // Keeps the camera's own z and takes x and y from the chosen tooth, so only the view's
            // centre moves.
            newCameraPos = new Vector3(MainManager.Tooths[ToothsToZoom[nextIndex]].transform.position.x,
                    MainManager.Tooths[ToothsToZoom[nextIndex]].transform.position.y,
                    Camera.main.transform.position.z
                    );

            Camera.main.transform.DOMove(newCameraPos, 2f);


            //ALERT TYPE!!
            if (SealIndexes.Contains(ToothsToZoom[nextIndex]))
            {
                type = alertType.Seal;
            }

            else if (LightIndexes.Contains(ToothsToZoom[nextIndex]))
            {
                type = alertType.Light;
            }

            else if (CariesIndexes.Contains(ToothsToZoom[nextIndex]))
            {
                type = alertType.Caries;
            }

            else 
            {
                type = alertType.Part;
            }

            countToDamping++;

            // Advances past the tooth just chosen, so the next call starts searching after it;
            // with a three-entry route, index 3 wraps to 0.
            nextIndex++;

            if (nextIndex > ToothsToZoom.Count - 1)
            {
                nextIndex = 0;
            }

            // Fires on the fourth move only, and only if more than two route teeth remain
            // untreated. For example, 7 route teeth with 3 treated leave 4, so the water phase
            // starts; with 5 treated it is skipped for good.
            if (countToDamping == 4 && ToothsToZoom.Count - TreatedTooths.Count > 2)
            {
                Water.Instance.SetNapkinFields();
                WaterStart();
                lightTemp.TempDisable();
            }
        }

        else
        {
            DentistsCabinet.Instance.NextPoint.GetComponent<StatusIcons>().MoveToEnd();
        }
    }

    /// <summary>
    /// Each case stops the current sounds first, so a repeated hint never overlaps another voice
    /// line.
    /// </summary>
    private void ShowAlert(alertType type)
    {
        switch (type)
        {
            case alertType.Seal:

                AudioController.ReleaseSounds();
                AudioController.PlaySound("hp-38");
                break;

            case alertType.Light:

                AudioController.ReleaseSounds();
                AudioController.PlaySound("hp-37");
                break;

            case alertType.Caries:

                AudioController.ReleaseSounds();
                AudioController.PlaySound("hp-35");
                break;

            case alertType.Part:

                AudioController.ReleaseSounds();
                AudioController.PlaySound("hp-36");
                break;
        }
    }

    public void ShowCariesInstruments()
    {
    }

    /// <summary>
    /// Brings in the treatment tools. The water napkin appears only when caries plus partless
    /// counts exceed 5 (for example 4 + 2 = 6), and the tooth parts napkin only when at least one
    /// partless tooth is recorded.
    /// </summary>
    public void ShowMinigame()
    {
        MainManager.Drill.gameObject.SetActive(true);
        if (GetDiseaseCount(Disease.Caries) +
            GetDiseaseCount(Disease.Partless) > 5)
        {
            MainManager.Water.gameObject.SetActive(true);
        }
        MainManager.Lighter.gameObject.SetActive(true);
        MainManager.Glass.gameObject.SetActive(true);
        MainManager.Sailprobe.gameObject.SetActive(true);
        if (GetDiseaseCount(Disease.Partless) > 0)
        {
            MainManager.Toothparts.gameObject.SetActive(true);
        }

        // Each tool slides from its current spot to its GR_Alignment position over 2 s with an
        // overshoot ease.
        MainManager.Drill.DOMove(MainManager.Drill.GetComponent<GR_Alignment>().GetAlignedPosition(),
            2).SetEase(Ease.OutBack);

        if (GetDiseaseCount(Disease.Caries) +
            GetDiseaseCount(Disease.Partless) > 5)
        {
            MainManager.Water.DOMove(MainManager.Water.GetComponent<GR_Alignment>().GetAlignedPosition(),
            2).SetEase(Ease.OutBack);
        }

        MainManager.Lighter.DOMove(MainManager.Lighter.GetComponent<GR_Alignment>().GetAlignedPosition(),
            2).SetEase(Ease.OutBack);

        MainManager.Glass.DOMove(MainManager.Glass.GetComponent<GR_Alignment>().GetAlignedPosition(),
            2).SetEase(Ease.OutBack);

        MainManager.Sailprobe.DOMove(MainManager.Sailprobe.GetComponent<GR_Alignment>().GetAlignedPosition(),
            2).SetEase(Ease.OutBack);
        if (GetDiseaseCount(Disease.Partless) > 0)
        {
            MainManager.Toothparts.DOMove(MainManager.Toothparts.GetComponent<GR_Alignment>().GetAlignedPosition(),
            2).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Slides every LastInstruments entry off screen over 3 s; entries 0–2 go to x = -14, the rest
    /// to x = 14.
    /// </summary>
    public void HideLastInstruments()
    {
        for (int i = 0; i < LastInstruments.Count; i++)
        {
            if (i < 3)
                LastInstruments[i].DOMoveX(-14, 3).SetEase(Ease.InBack);
            else
                LastInstruments[i].DOMoveX(14, 3).SetEase(Ease.InBack);
        }

        // Runs after the 3 s slide ends. It needs at least six LastInstruments and stops the
        // "Plombozaz" loop only if it is still playing.
        DOVirtual.DelayedCall(3f, delegate { 
            Instance.LastInstruments[5].GetChild(0).gameObject.SetActive(false);
            if (AudioController.IsSoundPlaying("Plombozaz"))
                AudioController.StopSound("Plombozaz");
        });
    }

    /// <summary>
    /// Slides the saliva napkin to its aligned position, and only when that 2.5 s move completes
    /// tells the saliva tube to eject.
    /// </summary>
    public void HideSaliva()
    {
        SalivasNapkin.DOMove(SalivasNapkin.GetComponent<GR_Alignment>().GetAlignedPosition(), 2.5f)
            .SetEase(Ease.OutBack).OnComplete(delegate 
            {
                SalivasInstrument.GetComponent<SalivaTube>().Edject();
            });
    }

    /// <summary>
    /// Shows the brackets napkins once per level. A sound plays at 1.2 s, the napkins arrive over
    /// 2.5 s, and a voice line follows at 2.5 s.
    /// </summary>
    public void ShowBrackets()
    {
        if (isBracketsShown)
            return;

        DOVirtual.DelayedCall(1.2f, delegate
        {
            AudioController.PlaySound("Poyav instrym");
        });

        isBracketsShown = true;

        for (int i = 0; i < BracketsNapkins.Count; i++)
        {
            BracketsNapkins[i].DOMove(
            BracketsNapkins[i].GetComponent<GR_Alignment>().GetAlignedPosition(),
            2.5f
            ).SetEase(Ease.OutBack);
        }

        DOVirtual.DelayedCall(2.5f, delegate
        {
            AudioController.ReleaseSounds();
            AudioController.PlaySound("hp-42");
        });

        // Turns off the lighter napkin's first child at the moment the brackets appear.
        DentistsCabinet.Instance.Lighter.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends each brackets napkin back to its GR_Alignment StartPosition, the reverse of
    /// ShowBrackets; isBracketsShown stays true.
    /// </summary>
    public void HideBrackets()
    {
        for (int i = 0; i < BracketsNapkins.Count; i++)
        {
            BracketsNapkins[i].DOMove(
            BracketsNapkins[i].GetComponent<GR_Alignment>().StartPosition,
            2.5f
            ).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Stops the highlight before removing the index, because StopGymParticles only reaches teeth
    /// still in GymIndexes.
    /// </summary>
    public void RemoveGym(int toothIndex)
    {
        StopGymParticles();
        GymIndexes.Remove(toothIndex);

        // After the last black tooth is removed, only cleaning levels (nonCariesMode) retire the
        // syringe; other levels keep it for the parts minigame.
        if (GymIndexes.Count == 0)
        {
            if (nonCariesMode)
                MainManager.Syringe.GetChild(0).GetComponent<Syringe>().Deactivate();
        }
    }

    public void SmellsBegin()
    {
        DOVirtual.DelayedCall(1, delegate
        {
            cloud1.Begin();
            cloud2.Begin();
        });
    }

    /// <summary>
    /// true highlights every black tooth's particle system, false plays the surviving Level_n0
    /// indicators; either way the highlight lasts 3 s.
    /// </summary>
    public void PlayGymParticles(bool mode)
    {
        StopCoroutine(GymParticlesStart(mode));
        StartCoroutine(GymParticlesStart(mode));
    }

    private IEnumerator GymParticlesStart(bool mode)
    {
        if (mode)
        {
            // Plays and later stops only the teeth listed when each loop runs, so a tooth removed
            // during the 3 s is not stopped by the second loop.
            for (int i = 0; i < GymIndexes.Count; i++)
            {
                MainManager.GymParticlesPull[GymIndexes[i]].GetComponent<ParticleSystem>().Play();
            }

            yield return new WaitForSeconds(3f);

            for (int i = 0; i < GymIndexes.Count; i++)
            {
                MainManager.GymParticlesPull[GymIndexes[i]].GetComponent<ParticleSystem>().Stop();
            }
        }

        else
        {
            // The implicit bool conversion of a UnityEngine.Object is false once Destroy has run,
            // so an indicator removed by Level_n0 is skipped.
            if (Indicator1)
                Indicator1.Play();

            if (Indicator2)
                Indicator2.Play();

            yield return new WaitForSeconds(3f);

            if (Indicator1)
                Indicator1.Stop();

            if (Indicator2)
                Indicator2.Stop();
        }

        yield break;
    }

    public void StopGymParticles()
    {
        foreach (int i in GymIndexes)
            MainManager.GymParticlesPull[i].GetComponent<ParticleSystem>().Stop();

        StopCoroutine(GymParticlesStart(true));
    }

    /// <summary>
    /// Deactivating the tooth's seal particle object takes it out of every later activeSelf loop in
    /// the light methods.
    /// </summary>
    public void RemoveLightParticles(int toothIndex)
    {
        StopCoroutine(LightParticlesStart());
        DentistsCabinet.Instance.SealParticlesPull[toothIndex].SetActive(false);
    }

    public void PlayLightParticles()
    {
        StopCoroutine(LightParticlesStart());
        StartCoroutine(LightParticlesStart());
    }

    /// <summary>
    /// Highlights every still-active object in SealParticlesPull for 3 s; inactive ones are skipped
    /// in both passes.
    /// </summary>
    private IEnumerator LightParticlesStart()
    {
        for (int i = 0; i < DentistsCabinet.Instance.SealParticlesPull.Count; i++)
        {
            if (DentistsCabinet.Instance.SealParticlesPull[i].activeSelf)
            {
                DentistsCabinet.Instance.SealParticlesPull[i].GetComponent<ParticleSystem>().Play();
            }
        }

        yield return new WaitForSeconds(3);

        for (int i = 0; i < DentistsCabinet.Instance.SealParticlesPull.Count; i++)
        {
            if (DentistsCabinet.Instance.SealParticlesPull[i].activeSelf)
            {
                DentistsCabinet.Instance.SealParticlesPull[i].GetComponent<ParticleSystem>().Stop();
            }
        }

        yield break;
    }

    /// <summary>
    /// Stops all still-active seal-pool particles right away, without waiting for the 3 s highlight
    /// to end.
    /// </summary>
    public void StopLightParticles()
    {
        StopCoroutine(LightParticlesStart());

        for (int i = 0; i < DentistsCabinet.Instance.SealParticlesPull.Count; i++)
        {
            if (DentistsCabinet.Instance.SealParticlesPull[i].activeSelf)
            {
                DentistsCabinet.Instance.SealParticlesPull[i].GetComponent<ParticleSystem>().Stop();
            }
        }
    }

    /// <summary>
    /// Stops the caries highlight while the tooth is still listed, then moves the tooth to the seal
    /// stage, which changes its hint in MoveCameraToNext.
    /// </summary>
    public void RemoveCaries(int toothIndex)
    {
        StopCariesParticles();
        CariesIndexes.Remove(toothIndex);
        SealIndexes.Add(toothIndex);
    }

    public void PlayCariesParticles()
    {
        // Stops the previous highlight through its stored handle before starting a new one, so two
        // highlights never overlap.
        if (cariesParticles != null) StopCoroutine(cariesParticles);
        cariesParticles = StartCoroutine(CariesParticlesStart());
    }

    /// <summary>
    /// Plays the caries particles of every tooth in CariesIndexes for 3 s, then stops those listed
    /// at that moment.
    /// </summary>
    private IEnumerator CariesParticlesStart()
    {
        for (int i = 0; i < CariesIndexes.Count; i++)
        {
            MainManager.CariesParticlesPull[CariesIndexes[i]].GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(3);

        for (int i = 0; i < CariesIndexes.Count; i++)
        {
            MainManager.CariesParticlesPull[CariesIndexes[i]].GetComponent<ParticleSystem>().Stop();
        }

        yield break;
    }

    /// <summary>
    /// Stops both highlights while the tooth is still listed, then moves it from the seal stage to
    /// the light stage.
    /// </summary>
    public void RemoveSeal(int toothIndex)
    {
        StopCariesParticles();
        StopSealParticles();

        SealIndexes.Remove(toothIndex);
        LightIndexes.Add(toothIndex);
    }

    /// <summary>
    /// Stops the caries highlight first because the seal highlight plays the same
    /// CariesParticlesPull systems.
    /// </summary>
    public void PlaySealParticles()
    {
        StopCariesParticles();

        StopCoroutine(SealParticlesStart());
        StartCoroutine(SealParticlesStart());
    }
    
    /// <summary>
    /// Reuses CariesParticlesPull, indexed by seal tooth, for a 2 s highlight.
    /// </summary>
    private IEnumerator SealParticlesStart()
    {
        for (int i = 0; i < SealIndexes.Count; i++)
        {
            MainManager.CariesParticlesPull[SealIndexes[i]].GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(2);

        for (int i = 0; i < SealIndexes.Count; i++)
        {
            MainManager.CariesParticlesPull[SealIndexes[i]].GetComponent<ParticleSystem>().Stop();
        }

        yield break;
    }

    public void StopSealParticles()
    {
        StopCoroutine(SealParticlesStart());

        for (int i = 0; i < SealIndexes.Count; i++)
        {
            MainManager.CariesParticlesPull[SealIndexes[i]].GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Stops every caries tooth's particles right away; the stored handle keeps the running
    /// coroutine from stopping them again later.
    /// </summary>
    public void StopCariesParticles()
    {
        if (cariesParticles != null) StopCoroutine(cariesParticles);

        for (int i = 0; i < CariesIndexes.Count; i++)
        {
            MainManager.CariesParticlesPull[CariesIndexes[i]].GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Stops all garbage particles, removes the cleaned tooth, then replays the remaining garbage
    /// for 1 s instead of the usual 4 s.
    /// </summary>
    public void RemoveGarbage(int toothIndex)
    {
        StopGarbageParticles();
        GarbageIndexes.Remove(toothIndex);
        StartCoroutine(GarbageParticlesStart(1));
    }

    public void PlayGarbageParticles()
    {
        StopCoroutine(GarbageParticlesStart(4));
        StartCoroutine(GarbageParticlesStart(4));
    }

    /// <summary>
    /// The duration in seconds comes from the caller: 4 for a player request, 1 after a tooth is
    /// cleaned.
    /// </summary>
    private IEnumerator GarbageParticlesStart(float time)
    {
        for (int i = 0; i < GarbageIndexes.Count; i++)
        {
            MainManager.GarbageParticlesPull[GarbageIndexes[i]].GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(time);

        for (int i = 0; i < GarbageIndexes.Count; i++)
        {
            MainManager.GarbageParticlesPull[GarbageIndexes[i]].GetComponent<ParticleSystem>().Stop();
        }

        yield break;
    }

    /// <summary>
    /// Stops the particles of every listed garbage tooth at once.
    /// </summary>
    public void StopGarbageParticles()
    {
        foreach (int i in GarbageIndexes)
            MainManager.GarbageParticlesPull[i].GetComponent<ParticleSystem>().Stop();

        StopCoroutine(GarbageParticlesStart(4));
    }

    public void DereaseSyringePoints()
    {
        SyringePoints--;
    }

    /// <summary>
    /// Asks each tooth in MainManager.Tooths whose IsBlack is set to indicate itself.
    /// </summary>
    public void ShowBlackTooth()
    {
        foreach (Tooth tooth in MainManager.Tooths)
            if (tooth.IsBlack)
                tooth.Indicate();
    }

    /// <summary>
    /// Raises the parts napkin and the first five tooth parts to y = 3.57 over 1 s, so ToothsParts
    /// needs at least five entries.
    /// </summary>
    public void ShowPartsNapkin()
    {
        PartsNapkin.DOLocalMoveY(3.57f, 1).SetEase(Ease.OutBack);

        // Each part records its local position as MovableObject.startPosition only when its move
        // completes, so the stored resting spot is where the part landed.
        MainManager.ToothsParts[0].DOMoveY(3.57f, 1).SetEase(Ease.OutBack)
            .OnComplete(delegate {
                MainManager.ToothsParts[0].GetComponent<MovableObject>().startPosition = MainManager.ToothsParts[0].localPosition;
            });
        MainManager.ToothsParts[1].DOMoveY(3.57f, 1).SetEase(Ease.OutBack)
            .OnComplete(delegate {
                MainManager.ToothsParts[1].GetComponent<MovableObject>().startPosition = MainManager.ToothsParts[1].localPosition;
            });
        MainManager.ToothsParts[2].DOMoveY(3.57f, 1).SetEase(Ease.OutBack)
            .OnComplete(delegate {
                MainManager.ToothsParts[2].GetComponent<MovableObject>().startPosition = MainManager.ToothsParts[2].localPosition;
            });
        MainManager.ToothsParts[3].DOMoveY(3.57f, 1).SetEase(Ease.OutBack)
            .OnComplete(delegate {
                MainManager.ToothsParts[3].GetComponent<MovableObject>().startPosition = MainManager.ToothsParts[3].localPosition;
            });
        MainManager.ToothsParts[4].DOMoveY(3.57f, 1).SetEase(Ease.OutBack)
            .OnComplete(delegate {
                MainManager.ToothsParts[4].GetComponent<MovableObject>().startPosition = MainManager.ToothsParts[4].localPosition;
            });
    }

    /// <summary>
    /// Raises the implants napkin out of view only if no black tooth was ever recorded; a missing
    /// key reads as 0.
    /// </summary>
    public void HideImplantsNapkin()
    {
        int implants = 0;
        SpawnedDesease.TryGetValue(Disease.Black, out implants);

        if (implants == 0)
        {
            ImplantsNapkin.DOLocalMoveY(7f, 1).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// Ends the minigame view: alerts off, last instruments slide out, and after their 3 s the
    /// camera returns to (0, 0, -150) at size 5, hiding saliva when the move completes.
    /// </summary>
    public void HideMinigameNapkin()
    {
        canAlert = false;
        HideLastInstruments();

        DOVirtual.DelayedCall(3f, delegate {
            Camera.main.transform.DOMove(new Vector3(0, 0, -150f), 2).OnComplete(delegate { HideSaliva(); });
            Camera.main.DOOrthoSize( 5f, 2f);
        });
    }

    /// <summary>
    /// When the count reaches zero, plays a voice line and brings the implants napkin up to local y
    /// = 3.57. In Level_n4, the third call does this.
    /// </summary>
    public void DecreaseBlack()
    {        
        BlackToothsCount--;

        if (BlackToothsCount == 0)
        {
            AudioController.ReleaseSounds();
            AudioController.PlaySound("hp-19");
            ImplantsNapkin.DOLocalMoveY(3.57f, 1).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Increments the type's count, starting from 0 for a type not yet present, and the running
    /// total.
    /// </summary>
    public void AddDeseaseInList(Disease type)
    {
        int currentValue = 0;

        SpawnedDesease.TryGetValue(type, out currentValue);

        currentValue++;
        SpawnedDesease[type] = currentValue;

        TotalDeseases++;
    }

    /// <summary>
    /// Decrements both counts without a floor, so removing a type never added stores -1 for it.
    /// </summary>
    public void RemoveDeseaseInList(Disease type)
    {
        int currentValue = 0;

        SpawnedDesease.TryGetValue(type, out currentValue);

        currentValue--;
        SpawnedDesease[type] = currentValue;

        TotalDeseases--;
    }

    /// <summary>
    /// Returns 0 for a type never added, since TryGetValue leaves the out value at its default.
    /// </summary>
    public int GetDiseaseCount(Disease type)
    {
        int currentValue = 0;

        SpawnedDesease.TryGetValue(type, out currentValue);

        return currentValue;
    }

    /// <summary>
    /// Starts the water phase: alerts off, every last instrument except index 4 slides out over 3
    /// s, then the camera zooms out and the water napkin moves to newWaterPosition and grows to 1.3
    /// times its size.
    /// </summary>
    public void WaterStart()
    {
        canAlert = false;

        for (int i = 0; i < LastInstruments.Count; i++)
        {
            if (i == 4)
                continue;

            if (i < 3)
                LastInstruments[i].DOMoveX(-14, 3).SetEase(Ease.InBack);

            else
                LastInstruments[i].DOMoveX(14, 3).SetEase(Ease.InBack);
        }

        DOVirtual.DelayedCall(3f, delegate {

            AudioController.ReleaseSounds();
            AudioController.PlaySound("hp-41");

            Camera.main.transform.DOMove(new Vector3(0, 0, -150f), 2);
            Camera.main.DOOrthoSize(5f, 2f);
            MainManager.Water.DOMove(newWaterPosition, 2f);
            MainManager.Water.DOScale(Vector2.one * 1.3f, 2f);

        });
    }

    /// <summary>
    /// Ends the water phase and resumes treatment: alerts back on, camera zoomed in, next tooth
    /// chosen, light re-enabled, and after 2.5 s the treatment tools return.
    /// </summary>
    public void WaterEnd()
    {
        canAlert = true;

        Camera.main.DOOrthoSize(2f, 2f);
        Instance.MoveCameraToNext();

        lightTemp.TempEnable();

        DOVirtual.DelayedCall(2.5f, delegate {

            // Uses the same over-5 caries-plus-partless rule as ShowMinigame to decide whether the
            // water napkin was in use and must return to its start position.
            if (GetDiseaseCount(Disease.Caries) +
            GetDiseaseCount(Disease.Partless) > 5)
            {
                MainManager.Water.GetChild(0).GetComponent<Water>().SetStartNapkinsPosition();
            }

            MainManager.Drill.gameObject.SetActive(true);
            MainManager.Lighter.gameObject.SetActive(true);
            MainManager.Glass.gameObject.SetActive(true);
            MainManager.Sailprobe.gameObject.SetActive(true);

            if (GetDiseaseCount(Disease.Partless) > 0)
            {
                MainManager.Toothparts.gameObject.SetActive(true);
            }
            
            MainManager.Drill.DOMove(MainManager.Drill.GetComponent<GR_Alignment>().GetAlignedPosition(),
                2).SetEase(Ease.OutBack);
            MainManager.Lighter.DOMove(MainManager.Lighter.GetComponent<GR_Alignment>().GetAlignedPosition(),
                2).SetEase(Ease.OutBack);
            MainManager.Glass.DOMove(MainManager.Glass.GetComponent<GR_Alignment>().GetAlignedPosition(),
                2).SetEase(Ease.OutBack);
            MainManager.Sailprobe.DOMove(MainManager.Sailprobe.GetComponent<GR_Alignment>().GetAlignedPosition(),
                2).SetEase(Ease.OutBack);

            if (GetDiseaseCount(Disease.Partless) > 0)
            {
                MainManager.Toothparts.DOMove(MainManager.Toothparts.GetComponent<GR_Alignment>().GetAlignedPosition(),
                    2).SetEase(Ease.OutBack);
            }
        });
    }

    /// <summary>
    /// Time.deltaTime is added on each call, so the fill measures real time only when this is
    /// called once per frame while the water is applied.
    /// </summary>
    public void WaterDamping()
    {
        if (hasDamped)
            return;

        dampingAmount += Time.deltaTime;
        // The fill is the fraction of 5 s reached; for example, after 2.5 s fillAmount is 0.5.
        waterHead.Indicator2.fillAmount = dampingAmount / 5f;
        waterHead.Indicator2.transform.position = waterHead.transform.GetChild(0).position;

        // Past 5 s it hides the indicator, deactivates the water tool and calls WaterEnd;
        // hasDamped makes every later call return at once.
        if (dampingAmount > 5)
        {
            hasDamped = true;
            waterHead.Indicator2.enabled = false;
            waterHead.transform.parent.GetComponent<Water>().Deactivate();
            WaterEnd();
        }
    }

    /// <summary>
    /// Kinds of voice hint chosen in MoveCameraToNext and replayed by ShowAlert.
    /// </summary>
    private enum alertType
    {
        Seal,
        Light,
        Caries,
        Part
    }
}
