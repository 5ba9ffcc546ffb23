using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The corridor run past the waiting visitors, and the lift ride after it.
/// </summary>
/// <remarks>
/// The world is seen side-on: lane 1 runs along the bottom of the floor, lane 3 along the back
/// wall, whose doors (and, at the end, the lift) stand above lane 3. An object's position is at
/// its feet; its colliders rise from there. The player walks at x = -4 and the world scrolls
/// left past it. The swipes come from the InputController of InitScene, which a run loads first.
/// </remarks>
public static class CorridorScene
{
    /// <summary>
    /// The feet y of each lane, indexed 1..3 (index 0 unused), as the scripts index them.
    /// </summary>
    static readonly float[] Lanes = { 0f, -2.6f, -1.0f, 0.6f };

    const float PlayerX = -4f;
    const float TileWidth = 18f;
    const float DoorPointY = 2.3f;

    /// <summary>
    /// MainCamera; Corridor (with its fields); the hallway tiles Hallway1..3, each with
    /// DoorPoint1/2 and Door1/2 (an Animator) holding a Leaf (tag Door, DoorState); the lift piece
    /// LiftPiece with LiftLeft, LiftRight, LiftWaitingPoint, LiftEnteredPoint; Obstacles (the pooled
    /// visitors Visitor1..6 and Crutch1..2, each with a "body" and an "UnderCheck" child);
    /// StaticObstacles (Static1..5); the lane borders line_1 and line_2; DoorCloser; the player
    /// Peppa with Body and Shadow; Canvas with UIController, ProgressBar, Head, Finish,
    /// Health/Heart1..5, Fader, PauseButton, ResumeButton, MainMenuButton and PauseFader.
    /// </summary>
    public static void Build()
    {
        Make.MainCamera(-20, 5);

        // Created first, so that its Start (which makes the spawn point list) runs before the
        // tiles' Start asks for that list.
        var corridor = Make.Obj("Corridor").Add<Corridor>();

        var tiles = new List<ScrollingElement>();
        for (int i = 0; i < 3; i++)
        {
            tiles.Add(Tile("Hallway" + (i + 1), i * (TileWidth - 0.05f)));
        }
        tiles.Add(LiftPiece(corridor));

        var obstacles = Make.Obj("Obstacles").transform;
        for (int i = 1; i <= 6; i++)
        {
            Visitor("Visitor" + i, obstacles, ObsType.Walking);
        }
        for (int i = 1; i <= 2; i++)
        {
            Visitor("Crutch" + i, obstacles, ObsType.Crutch);
        }

        var statics = Make.Obj("StaticObstacles").transform;
        for (int i = 1; i <= 5; i++)
        {
            Static("Static" + i, statics);
        }

        // The lane borders that UnderCheck reads, halfway between the lanes, across the corridor.
        Make.Obj("line_1", null, 0, (Lanes[1] + Lanes[2]) / 2).Box(80, 0.1f);
        Make.Obj("line_2", null, 0, (Lanes[2] + Lanes[3]) / 2).Box(80, 0.1f);
        // Shuts the doors as they scroll off the left of the screen.
        Make.Obj("DoorCloser", null, -7f, 2.4f).Box(0.5f, 1.6f);

        var peppa = Player();
        Canvas(corridor);

        corridor.Peppa = peppa;
        corridor.ScrollingElements = tiles;
        corridor.ObstaclesContainer = obstacles;
        corridor.StaticObstaclesContainer = statics;
        corridor.ScrollingSpeed = 3f;
        // A tile whose centre is a tile width left of the screen centre is off screen.
        corridor.LeftOffset = -TileWidth;
        corridor.WrapOverLap = 0.05f;
        corridor.LineCoordinates = Lanes;
        // The hearing zoom (size 3) frames the player and the visitor in front of it.
        corridor.CamPositions = new[]
        {
            new Vector3(0, 0, -20),
            new Vector3(-3.4f, Lanes[1] + 1.4f, -20),
            new Vector3(-3.4f, Lanes[2] + 1.4f, -20),
            new Vector3(-3.4f, Lanes[3] + 1.4f, -20),
        };
        corridor.DistanceToComplete = 60f;
        corridor.SpawningX = 11f;
        corridor.SpawningRate = 1.5f;
        corridor.LeftBorder = -12f;
    }

    /// <summary>
    /// The lift ride: the camera, the player (whose OnEnable sets Idle in this scene) and the
    /// lift, whose ride clip plays when the scene loads and at its end skips on to the patients'
    /// cabinet through SceneSkipManager.
    /// </summary>
    public static void BuildLift()
    {
        Make.MainCamera(-20, 5);

        var peppa = Make.Obj("Peppa", null, 0, -1f);
        var animator = peppa.Add<Animator>();
        peppa.Add<PeppasControllerCorridor>().AnimController = animator;

        var lift = Make.Obj("Lift");
        lift.Add<SceneSkipManager>().SceneName = FenveFen.Scenes.DentistsCabinetPatients.ToString();
        var ride = lift.Add<Animator>();
        ride.AddState("Ride", 4f, (4f, "SwitchToScene"));
        // The ride is the controller's default state: it plays from the load.
        ride.EnterState("Ride");
    }

    /// <summary>
    /// A looping hallway tile: sprite, body, and two doors in the back wall. Each door is a
    /// spawn point for the crutch visitor (who appears at point + (-0.7, 0.4)) and an Animator
    /// (IsOpened) whose Leaf trigger, tagged Door, reaches down to the tops of the lane 3 visitors
    /// but stays above the player's body in lane 3.
    /// </summary>
    static ScrollingElement Tile(string name, float x)
    {
        var tile = Make.Obj(name, null, x, 0);
        tile.Sprite(TileWidth, 10);
        tile.Add<Rigidbody2D>();
        var scrolling = tile.Add<ScrollingElement>();
        scrolling.SpawningPoints = new List<Transform>();
        int n = 1;
        foreach (float doorX in new[] { -4.5f, 4.5f })
        {
            scrolling.SpawningPoints.Add(Make.Obj("DoorPoint" + n, tile.transform, doorX, DoorPointY).transform);
            var door = Make.Obj("Door" + n, tile.transform, doorX - 0.7f, DoorPointY + 0.1f);
            door.Add<Animator>();
            var leaf = Make.Obj("Leaf", door.transform).Tagged("Door");
            leaf.Box(1.2f, 1.6f);
            leaf.Add<DoorState>();
            n++;
        }
        return scrolling;
    }

    /// <summary>
    /// The last piece, parked off screen until the finish puts it after the rightmost tile. Its
    /// lifts stand where PeppasControllerCorridor.LiftOpening walks the player once the piece
    /// has stopped at x = 2.7.
    /// </summary>
    static ScrollingElement LiftPiece(Corridor corridor)
    {
        var piece = Make.Obj("LiftPiece", null, 100f, 0);
        piece.Add<Rigidbody2D>();
        var scrolling = piece.Add<ScrollingElement>();
        scrolling.SpawningPoints = new List<Transform>();
        corridor.LiftAnimatorLeft = Make.Obj("LiftLeft", piece.transform, 2.044f - 2.7f, 3.6f).Add<Animator>();
        corridor.LiftAnimatorRight = Make.Obj("LiftRight", piece.transform, 3.3f, 3.6f).Add<Animator>();
        corridor.LiftWaitingPoint = Make.Obj("LiftWaitingPoint", piece.transform, 4.81f - 2.7f, 2.54f).transform;
        corridor.LiftEnteredPoint = Make.Obj("LiftEnteredPoint", piece.transform, 2.044f - 2.7f, 2.662f).transform;
        return scrolling;
    }

    /// <summary>
    /// A pooled visitor, inactive until spawned: sprite, body, trigger box (tag Obstacle), the
    /// Animator that gets IsHearing; a "body" trigger that meets the player and the static
    /// obstacles; an "UnderCheck" trigger at the feet that reads the lane borders it crosses.
    /// </summary>
    static void Visitor(string name, Transform parent, ObsType type)
    {
        var go = Make.Obj(name, parent, 0, 0).Tagged("Obstacle");
        var sprite = go.Sprite(0.8f, 1.6f);
        go.Add<Rigidbody2D>();
        go.Box(0.8f, 1.2f).offset = new Vector2(0, 0.6f);
        go.Add<Animator>();
        var obstacle = go.Add<Obstacle>();
        obstacle.type = type;
        obstacle.StartYCoordinates = Lanes;
        // Where the visitor stands to talk: just in front of the player, in the player's lane.
        obstacle.HearingPositions = new[]
        {
            Vector2.zero,
            new Vector2(PlayerX + 1.2f, Lanes[1]),
            new Vector2(PlayerX + 1.2f, Lanes[2]),
            new Vector2(PlayerX + 1.2f, Lanes[3]),
        };
        obstacle.SpritesToReorder = new[] { sprite };

        var body = Make.Obj("body", go.transform, 0, 0.4f);
        body.Box(0.6f, 0.6f);
        body.Add<MainBodyDetector>();

        var under = Make.Obj("UnderCheck", go.transform, 0, 0);
        under.Box(0.4f, 0.2f);
        under.Add<UnderCheck>();

        go.SetActive(false);
    }

    /// <summary>
    /// A pooled static obstacle, inactive until spawned at SpawningX - 1 in a lane.
    /// </summary>
    static void Static(string name, Transform parent)
    {
        var go = Make.Obj(name, parent, 0, 0).Tagged("StaticObstacle");
        go.Sprite(0.8f, 0.8f);
        go.Add<Rigidbody2D>();
        go.Box(0.8f, 0.8f).offset = new Vector2(0, 0.4f);
        go.Add<StaticObstacle>().StartYCoordinates = Lanes;
        go.SetActive(false);
    }

    /// <summary>
    /// The player in lane 1: body, trigger box (tag Player) that the visitors' "body" meets,
    /// Animator with the clips that call back, a Body trigger with PappasBodyDetector, and its
    /// Shadow.
    /// </summary>
    static PeppasControllerCorridor Player()
    {
        var go = Make.Obj("Peppa", null, PlayerX, Lanes[1]).Tagged("Player");
        var sprite = go.Sprite(0.8f, 1.6f);
        go.Add<Rigidbody2D>();
        go.Box(0.8f, 1.2f).offset = new Vector2(0, 0.6f);
        var animator = go.Add<Animator>();
        var peppa = go.Add<PeppasControllerCorridor>();

        var body = Make.Obj("Body", go.transform, 0, 0.3f);
        body.Box(0.6f, 0.6f);
        body.Add<PappasBodyDetector>();

        var shadow = Make.Obj("Shadow", go.transform).Sprite(0.8f, 0.2f);

        peppa.AnimController = animator;
        peppa.SpritesToReorder = new[] { sprite };
        peppa.PositionController = go.transform;
        peppa.Shadow = shadow;

        // The hit reaction: the player is busy until its end, and leaving it lets the world go on.
        animator.AddState("Hit", 1f, (1f, "IsNotBuzy")).behaviours.Add(new HitStop());
        // The sad pose after the last hit, then the walk back.
        animator.AddState("BeginSad", 2f, (2f, "GoAway"));
        animator.AddState("Walk", 1f);
        animator.AddState("Idle", 1f);
        return peppa;
    }

    /// <summary>
    /// The HUD: progress bar with the head moving towards the finish, five health hearts, the
    /// hearing fader (transparent) and the pause buttons with their fader (hidden).
    /// </summary>
    static void Canvas(Corridor corridor)
    {
        var canvas = Make.Ui("Canvas");
        var t = canvas.transform;

        corridor.ProgressBar = Make.Ui("ProgressBar", t, 0, 320).Add<Image>();
        corridor.HeadIndicator = (RectTransform)Make.Ui("Head", t, -200, 320).transform;
        corridor.Finish = (RectTransform)Make.Ui("Finish", t, 200, 320).transform;

        var health = Make.Ui("Health", t, -560, 320).transform;
        corridor.Health = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            corridor.Health[i] = Make.Ui("Heart" + (i + 1), health, i * 60, 0).Add<Image>();
        }

        var fader = Make.Ui("Fader", t).Add<Image>();
        fader.color = new Color(0, 0, 0, 0);
        corridor.Fader = fader;

        Pause(canvas);
    }

    /// <summary>
    /// The pause part of a scene's canvas, as the corridor, the office and the chair have it: the
    /// UIController with its fader (hidden), the pause button, and the resume and main-menu
    /// buttons waiting off screen.
    /// </summary>
    public static void Pause(GameObject canvas)
    {
        var t = canvas.transform;
        var pauseFader = Make.Ui("PauseFader", t);
        pauseFader.SetActive(false);

        var ui = canvas.Add<UIController>();
        ui.PauseButton = (RectTransform)Make.Ui("PauseButton", t, 50, -50).transform;
        ui.ResumeButton = (RectTransform)Make.Ui("ResumeButton", t, 470, 0).transform;
        ui.MainMenuButton = (RectTransform)Make.Ui("MainMenuButton", t, -470, 0).transform;
        ui.Fader = pauseFader;
    }
}
