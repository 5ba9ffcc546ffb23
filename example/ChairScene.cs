using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.UI;
using H = GR_Alignment.hAlignment;
using V = GR_Alignment.vAlignment;

/// <summary>
/// The treatment chair (DentistsCabinet): the open mouth with its 24 teeth, the napkins with the
/// tools that slide in from the edges, the minigame tools, the germs and smells, and the two
/// managers that spawn a level's diseases and end the visit.
/// </summary>
public static class ChairScene
{
    /// <summary>
    /// Teeth are on layer 11, where the brush and the water nozzle look for them.
    /// </summary>
    const int TeethLayer = 11;

    /// <summary>
    /// Creation order matters: DentistsCabinet wakes before SpawnManager, whose Awake reads its
    /// Instance. The camera stands where SpawnManager brings it back after a zoom (z -150, size 5).
    /// </summary>
    public static void Build()
    {
        var cam = Make.MainCamera(-150, 5);
        var aspect = cam.gameObject.Add<CameraAspectBehaviour>();
        aspect.rightOffsets16t9 = new Vector2(1.3f, 1.3f);
        aspect.leftOffsets16t9 = new Vector2(1.3f, 1.3f);
        aspect.rightOffsets16t10 = new Vector2(1.2f, 1.4f);
        aspect.leftOffsets16t10 = new Vector2(1.2f, 1.4f);
        aspect.rightOffsets4t3 = new Vector2(1.1f, 1.6f);
        aspect.leftOffsets4t3 = new Vector2(1.1f, 1.6f);

        var cabinet = Make.Obj("DentistsCabinet").Add<DentistsCabinet>();

        // The next-tooth button rides with the camera; it waits below the view.
        var nextPoint = Make.Obj("NextPoint", cam.transform);
        nextPoint.transform.localPosition = new Vector3(0, -7, 10);
        var icons = nextPoint.Add<StatusIcons>();
        icons.StartPoint = new Vector3(0, -1.5f, 10);
        icons.EndPoint = new Vector3(0, -7, 10);
        cabinet.NextPoint = nextPoint.transform;

        Mouth(cabinet);
        Napkins(cabinet);
        var minigame = MinigameTools(cabinet);

        var parts = Make.Obj("PartsNapkin", null, 0, 7);
        cabinet.ToothsParts = new List<Transform>();
        for (int i = 0; i < 5; i++)
        {
            var part = Grip(parts.transform, "Part" + i, 0.3f, 0.3f);
            part.transform.localPosition = new Vector3(-1.6f + 0.8f * i, 0);
            part.GetComponent<MovableObject>().startPosition = part.transform.localPosition;
            cabinet.ToothsParts.Add(part.transform);
        }

        // The implant returns to its parent, the napkin, when a drag ends.
        var implants = Make.Obj("ImplantsNapkin", null, 3, 7);
        var implant = Make.Obj("Implant", implants.transform);
        Make.Obj("Shadow", implant.transform);
        implant.Box(0.4f, 0.6f);
        implant.Add<Rigidbody2D>();
        implant.Add<ImplantMovable>();

        // The water break moves the water tool to the aligned spot of the last bracket napkin,
        // where its nozzle reaches the lower front teeth.
        var brackets = Make.Obj("BracketsNapkins");
        var bracketNapkins = new List<Transform>();
        float[] bracketX = { -4, -2, 2, 4, 0 };
        for (int i = 0; i < bracketX.Length; i++)
        {
            bracketNapkins.Add(Napkin("Bracket" + i, brackets.transform, bracketX[i], -8, H.center, V.bottom, bracketX[i], 1.6f));
        }

        // The dentist's lamp, whose glow is its own sprite.
        var lamp = Make.Obj("Lamp", null, 0, 4.5f);
        lamp.Sprite(3, 1);
        var light = lamp.Add<Light>();

        var canvas = Make.Ui("Canvas");
        CorridorScene.Pause(canvas);
        var syringeText = Make.Ui("SyringeText", canvas.transform, 0, -300);
        var waterIndicator = Make.Ui("WaterIndicator", canvas.transform).Add<Image>();
        waterIndicator.fillAmount = 0;
        minigame.head.Indicator2 = waterIndicator;

        var cloud1 = Cloud("Smell1", new Vector3(-1.5f, 0.1f), new Vector3(-0.75f, 0), new Vector3(0, 0.1f));
        var cloud2 = Cloud("Smell2", new Vector3(1.5f, 0.1f), new Vector3(0.75f, 0), new Vector3(0, -0.1f));

        var germs = Make.Obj("Germs");
        var bacteriums = new List<Bacterium>();
        float[] germX = { -1.8f, -0.6f, 0.6f, 1.8f };
        for (int i = 0; i < germX.Length; i++)
        {
            bacteriums.Add(Germ("Germ" + (i + 1), germs.transform, germX[i], i % 2 == 0 ? 0.3f : -0.3f));
        }

        // Each indicator points out a possible decayed tooth in one half of the mouth, and is the
        // anaesthesia point that the syringe touches there.
        var indicator1 = Make.Obj("Indicator1", null, 0, 1.2f).Add<ParticleSystem>();
        var indicator2 = Make.Obj("Indicator2", null, 0, -1.2f).Add<ParticleSystem>();
        indicator1.gameObject.Box(0.4f, 0.4f);
        indicator2.gameObject.Box(0.4f, 0.4f);

        Make.Obj("LightningBolt").Add<LightningBoltScript>();

        var spawn = Make.Obj("SpawnManager").Add<SpawnManager>();
        spawn.lightTemp = light;
        spawn.waterHead = minigame.head;
        spawn.SyringeText = syringeText;
        spawn.SalivasNapkin = cabinet.SalivaI;
        spawn.SalivasInstrument = cabinet.SalivaI.GetChild(0);
        spawn.Indicator1 = indicator1;
        spawn.Indicator2 = indicator2;
        spawn.AnastesiaPoints = new[] { indicator1.gameObject, indicator2.gameObject };
        spawn.ImplantsNapkin = implants.transform;
        spawn.PartsNapkin = parts.transform;
        spawn.cloud1 = cloud1;
        spawn.cloud2 = cloud2;
        spawn.BracketsNapkins = bracketNapkins;
        spawn.Bacteriums = bacteriums;
        spawn.LastInstruments = minigame.last;

        // The scene keeps these lists, empty until a level fills them.
        spawn.CariesIndexes = new List<int>();
        spawn.GarbageIndexes = new List<int>();
        spawn.GymIndexes = new List<int>();
        spawn.BrokenIndexes = new List<int>();
        spawn.YellowIndexes = new List<int>();
        spawn.ToothsToZoom = new List<int>();
        spawn.TreatedTooths = new List<int>();
        spawn.SealIndexes = new List<int>();
        spawn.LightIndexes = new List<int>();
    }

    /// <summary>
    /// The 24 teeth in two arches ("Mouth/Tooth0".."Tooth11" upper, left to right, then
    /// "Tooth12".."Tooth23" lower), each with its hidden decay spot and debris, and the four
    /// particle pools, one system a tooth at the tooth's place ("GymParticles/Gym3", ...); the seal
    /// pool starts inactive.
    /// </summary>
    static void Mouth(DentistsCabinet cabinet)
    {
        var mouth = Make.Obj("Mouth");
        var gym = Make.Obj("GymParticles");
        var caries = Make.Obj("CariesParticles");
        var garbage = Make.Obj("GarbageParticles");
        var seal = Make.Obj("SealParticles");
        var broken = new Sprite("BrokenTooth", new Vector2(0.45f, 0.45f));

        cabinet.Tooths = new List<Tooth>();
        cabinet.GymParticlesPull = new List<GameObject>();
        cabinet.CariesParticlesPull = new List<GameObject>();
        cabinet.GarbageParticlesPull = new List<GameObject>();
        cabinet.SealParticlesPull = new List<GameObject>();

        for (int i = 0; i < 24; i++)
        {
            float x = -2.75f + 0.5f * (i % 12);
            float y = (1f + 0.05f * x * x) * (i < 12 ? 1 : -1);

            var go = Make.Obj("Tooth" + i, mouth.transform, x, y);
            go.layer = TeethLayer;
            go.Sprite(0.45f, 0.6f);
            go.Box(0.45f, 0.6f);
            var spot = Make.Obj("CariesSpot", go.transform);
            spot.SetActive(false);
            var debris = Make.Obj("Debris", go.transform);
            debris.SetActive(false);

            var tooth = go.Add<Tooth>();
            tooth.BrokenSprite = broken;
            tooth.CariesSpot = spot;
            tooth.Debris = debris;
            cabinet.Tooths.Add(tooth);

            cabinet.GymParticlesPull.Add(Particles("Gym" + i, gym.transform, x, y));
            cabinet.CariesParticlesPull.Add(Particles("Caries" + i, caries.transform, x, y));
            cabinet.GarbageParticlesPull.Add(Particles("Garbage" + i, garbage.transform, x, y));
            var sealParticles = Particles("Seal" + i, seal.transform, x, y);
            // As the effect prefab carries it: turned on, the effect plays from the next frame.
            sealParticles.Add<CFX_ShurikenThreadFix>();
            sealParticles.SetActive(false);
            cabinet.SealParticlesPull.Add(sealParticles);
        }
    }

    /// <summary>
    /// The level napkins, each waiting off screen on its side with its tool as child 0: the
    /// right ones (probe, saliva tube, germ zapper) and the left ones (water, syringe, brush,
    /// spray). CameraAspectBehaviour gives them their offsets when a level shows them.
    /// </summary>
    static void Napkins(DentistsCabinet cabinet)
    {
        cabinet.Probe = Napkin("Probe", null, 12, 3.7f, H.right, V.top);
        Tool<Probe>(cabinet.Probe, "ProbeTool");

        cabinet.SalivaI = Napkin("SalivaI", null, 12, 0, H.right, V.center);
        Make.Obj("SalivaTube", cabinet.SalivaI).Add<SalivaTube>();

        cabinet.Dandruff = Napkin("Dandruff", null, 12, -3.7f, H.right, V.bottom);
        Tool<Dandruff>(cabinet.Dandruff, "Zapper");

        cabinet.WaterStart = Napkin("WaterStart", null, -12, 0, H.left, V.center);
        Tool<Water>(cabinet.WaterStart, "WaterGun");

        cabinet.Syringe = Napkin("Syringe", null, -12, -3.7f, H.left, V.bottom);
        Tool<Syringe>(cabinet.Syringe, "SyringeTool");

        // The brush whitens the teeth it touches while its state is not Disabled.
        cabinet.Toothbrush = Napkin("Toothbrush", null, -12, 3.7f, H.left, V.top);
        var brush = Tool<InstrumentState>(cabinet.Toothbrush, "Brush");
        brush.gameObject.Add<BrushTreater>().MainBehaviour = brush;

        // The spray's nozzle clears the smell clouds, which know it by its name.
        cabinet.Spray = Napkin("Spray", null, -12, 0, H.left, V.center);
        Grip(cabinet.Spray, "head", 0.4f, 0.4f);
    }

    /// <summary>
    /// The minigame tools, inactive until the minigame shows them, in the order of
    /// SpawnManager.LastInstruments: three that leave to the left (drill, probe, mirror), then
    /// the parts tray, the water tool (which stays for the water break) and the curing lamp.
    /// </summary>
    static (List<Transform> last, WaterHead head) MinigameTools(DentistsCabinet cabinet)
    {
        cabinet.Drill = Napkin("Drill", null, -14, 3, H.left, V.top, 1, 1);
        cabinet.Sailprobe = Napkin("Sailprobe", null, -14, 0, H.left, V.center, 1, 0);
        cabinet.Glass = Napkin("Glass", null, -14, -3, H.left, V.bottom, 1, 1);
        cabinet.Toothparts = Napkin("Toothparts", null, 14, 3, H.right, V.top, 1, 1);
        cabinet.Water = Napkin("Water", null, 14, -3, H.right, V.bottom, 1, 1);
        cabinet.Lighter = Napkin("Lighter", null, 14, 0, H.right, V.center, 1, 0);
        // Each holds its tool as child 0, known to the teeth by its holder; the lamp is put out
        // when the brackets come and when the tools leave.
        Grip(cabinet.Drill, "Tool", 0.3f, 0.3f);
        Grip(cabinet.Sailprobe, "Tool", 0.3f, 0.3f);
        Grip(cabinet.Lighter, "Tool", 0.3f, 0.3f);

        // The water tool's nozzle ("Water/WaterTool/head") rinses the teeth it touches; its
        // child marks where the progress indicator shows.
        Tool<Water>(cabinet.Water, "WaterTool");
        var head = Make.Obj("head", cabinet.Water.GetChild(0), 0, 2.4f);
        head.Box(0.4f, 0.4f);
        head.Add<Rigidbody2D>();
        Make.Obj("Tip", head.transform, 0, 0.3f);
        var waterHead = head.Add<WaterHead>();

        var last = new List<Transform>
        {
            cabinet.Drill, cabinet.Sailprobe, cabinet.Glass, cabinet.Toothparts, cabinet.Water, cabinet.Lighter
        };
        foreach (var tool in last)
        {
            tool.gameObject.SetActive(false);
        }
        return (last, waterHead);
    }

    static Transform Napkin(string name, Transform parent, float x, float y, H horizontal, V vertical, float offsetX = 0, float offsetY = 0)
    {
        var go = Make.Obj(name, parent, x, y);
        var alignment = go.Add<GR_Alignment>();
        alignment.horizontal = horizontal;
        alignment.vertical = vertical;
        alignment.Offsets = new Vector2(offsetX, offsetY);
        return go.transform;
    }

    /// <summary>
    /// A tool lying on its napkin as child 0, with the area that its state switches off.
    /// </summary>
    static T Tool<T>(Transform napkin, string name) where T : InstrumentState
    {
        return Grip(napkin, name, 0.4f, 1.2f).Add<T>();
    }

    /// <summary>
    /// An object the player drags from where it lies on its parent, and that slides back there
    /// when let go; its area touches the teeth.
    /// </summary>
    static GameObject Grip(Transform parent, string name, float width, float height)
    {
        var go = Make.Obj(name, parent);
        go.Box(width, height);
        go.Add<Rigidbody2D>();
        go.Add<MovableObject>();
        return go;
    }

    static GameObject Particles(string name, Transform parent, float x, float y)
    {
        var go = Make.Obj(name, parent, x, y);
        go.Add<ParticleSystem>();
        return go;
    }

    /// <summary>
    /// A smell cloud over the mouth; its area is off until the cloud shows.
    /// </summary>
    static SmellsCloud Cloud(string name, params Vector3[] startPositions)
    {
        var go = Make.Obj(name);
        go.Add<ParticleSystem>();
        go.Circle(0.6f).enabled = false;
        var cloud = go.Add<SmellsCloud>();
        cloud.StartPositions = startPositions;
        return cloud;
    }

    /// <summary>
    /// A germ in the mouth that wanders between the points once it begins; its animation starts
    /// disabled.
    /// </summary>
    static Bacterium Germ(string name, Transform parent, float x, float y)
    {
        var go = Make.Obj(name, parent, x, y).Tagged("Bakteria");
        go.Add<Animator>().enabled = false;
        go.Add<Rigidbody2D>();
        go.Circle(0.25f, false);
        var germ = go.Add<Bacterium>();
        germ.Speed = 1f;
        germ.Points = new[]
        {
            new Vector2(-2, 0.4f), new Vector2(-1, -0.3f), new Vector2(0, 0.3f), new Vector2(1, -0.4f), new Vector2(2, 0.2f)
        };
        return germ;
    }
}
