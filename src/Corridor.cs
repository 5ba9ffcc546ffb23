/*
 * Runs the corridor minigame: three background tiles scroll left and leapfrog to form an endless
 * floor, while a recursive coroutine pulls walking and static obstacles from pools of scene
 * children and places them in lanes 1 to 3. Each frame, Update scrolls the floor and lets Peppa
 * walk, and her walked distance drives the progress bar and head indicator. A win is flagged at
 * 37% of the distance, which makes Scrolling attach the lift tile and stop when it comes on
 * screen. Hearings freeze scrolling and spawning, zoom the camera and then restore both, while
 * losing health to zero starts the sad ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenveFen;
using DG.Tweening;
using UnityEngine.UI;

public class Corridor : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake, so any later copy leaves the existing reference in
    /// place.
    /// </summary>
    public static Corridor Instance;

    public Image ProgressBar;
    public Image Fader;
    public RectTransform HeadIndicator;
    public RectTransform Finish;
    public PeppasControllerCorridor Peppa;
    /// <summary>
    /// Elements 0 to 2 are the looping floor tiles, and element 3 is the lift tile that is attached
    /// only once finishing starts.
    /// </summary>
    public List<ScrollingElement> ScrollingElements;

    public Transform ObstaclesContainer;
    public Transform StaticObstaclesContainer;

    public Transform LiftWaitingPoint;
    public Transform LiftEnteredPoint;

    public Animator LiftAnimatorLeft;
    public Animator LiftAnimatorRight;

    public float ScrollingSpeed;
    public float LeftOffset;
    public float WrapOverLap;
    /// <summary>
    /// Indexed by lane number 1 to 3, so index 0 is never read.
    /// </summary>
    public float[] LineCoordinates;
    /// <summary>
    /// Read with the current lane (1 to 3) as the index when zooming for a hearing, so index 0 is
    /// never read.
    /// </summary>
    public Vector3[] CamPositions;
    /// <summary>
    /// One heart per remaining hit. The active hearts are indices 0 to MaxObstaclesToLoose - 1, and
    /// the highest of these is the one animated.
    /// </summary>
    public Image[] Health;

    public bool IsFinishing;
    public bool IsBuzy;
    public bool isLoose;
    public bool isWin;

    private List<Transform> obstaclesActive;
    private List<Transform> obstaclesInactive;

    private List<Transform> staticObstaclesActive;
    private List<Transform> staticObstaclesInactive;

    /// <summary>
    /// Exit doors currently free for a crutch visitor. A spawn takes one and removes it, and other
    /// scripts add and remove entries through the public methods below.
    /// </summary>
    private List<Transform> spawningPoints;

    private float traveledDistance;
    private float xElementBound;
    private float yElementPosition;

    private int currentLineNumber;
    private int tempLineValue;
    private int tempWalkingLineNumber;
    private int prevSpawnLine;
    /// <summary>
    /// Both start at 0, so the first spawn type can be 1 or 2 and the first static lane can be any
    /// of 1 to 3.
    /// </summary>
    private int prevSpawnType;

    private bool isLiftStarted;
    private bool stopScrolling;
    private bool stopSpawning;

    private Obstacle tempObstacleController;
    private Obstacle hearingObstacle;

    private StaticObstacle tempStaticObstacle;

    private Transform tempObstacle;

    private Vector2 tempVector;

    /// <summary>
    /// Collects obstacles reporting a meeting until there are two of them.
    /// </summary>
    private List<Obstacle> meetingContainer;

    /// <summary>
    /// Always the tile placed rightmost. The lift tile is appended behind it when finishing begins.
    /// </summary>
    private ScrollingElement finishingScroll;

    [TooltipAttribute("Значення різниться в залежності від вибраної скрадності")]
    public float DistanceToComplete = 10f;

    public float SpawningX = 11;
    public float SpawningRate = 5f;
    public float LeftBorder = -12f;

    [HideInInspector]
    public bool IsRelativeSpeed = true;

    /// <summary>
    /// Starts equal to the number of hearts.
    /// </summary>
    private int MaxObstaclesToLoose = 5;

    private ObsType prevObs;

    Vector3 headIndicatorStart;

    void Awake()
    {
        if (!Instance) Instance = this;
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        AudioController.PlayMusic("Corridor");
        // Tile 2 starts as the rightmost tile, so it is the default anchor for the lift if
        // finishing begins before any wrap.
        finishingScroll = ScrollingElements[2];

        // The integer overload excludes the upper bound, giving 0 to 3, which matches the four
        // cases.
        var rand = Random.Range(0, 4);
        string animal = string.Empty;
        switch (rand)
        {
            case 0:
                animal = "Racoon"; break;

            case 1:
                animal = "Cat"; break;

            case 2:
                animal = "Pig"; break;

            case 3:
                animal = "Puma"; break;
        }

        BufferManager.SetVar(BufferManager.Vars.Animal, animal);
        BufferManager.SetVar(BufferManager.Vars.Cabitet, "Start");

        // Stored so the indicator can be interpolated from this x to the finish marker's x.
        headIndicatorStart = HeadIndicator.position;

        meetingContainer = new List<Obstacle>();
        obstaclesActive = new List<Transform>();
        obstaclesInactive = new List<Transform>();

        staticObstaclesActive = new List<Transform>();
        staticObstaclesInactive = new List<Transform>();

        spawningPoints = new List<Transform>();

        // Весь "зацикливающийся" сегмент основывается на размере скрола, поэтому из спрайта я получаю его ширину
        xElementBound = ScrollingElements[0].GetComponent<SpriteRenderer>().sprite.bounds.size.x;

        // Сохраняем Y-позицию элемента для перестановки сегментов в цикле
        yElementPosition = ScrollingElements[0].GetCashedRigidbody().position.y;
        currentLineNumber = 1;
        traveledDistance = 0f;

        LevelDifficultStateManager.DifficultState = DifficultStates.five;
        // Every child, active or not, enters the inactive pool. Spawning activates them later, and
        // the Remove methods return them.
        foreach (Transform item in ObstaclesContainer)
        {
            obstaclesInactive.Add(item);
        }

        foreach (Transform item in StaticObstaclesContainer)
        {
            staticObstaclesInactive.Add(item);
        }
        // One call is enough, because Generator restarts itself after each wait.
        StartCoroutine(Generator());
        AudioController.SetMusicVolume(0.4f);
    }

    void Update()
    {
        // Scrolling runs every frame, even after a win or loss, so the lift can arrive and
        // scrolling can stay halted.
        Scrolling();
        if (!isWin && !isLoose)
        {
            if (!IsBuzy)
            {
                // Walk advances traveledDistance through the ref. The bar then empties as it
                // grows: at 3 of 10, fillAmount is 0.7 and the indicator sits 30% of the way to
                // Finish.
                Peppa.Walk(ref traveledDistance);
                ProgressBar.fillAmount = 1 - traveledDistance / DistanceToComplete;
                HeadIndicator.position = new Vector3(Mathf.Lerp(headIndicatorStart.x, Finish.position.x, traveledDistance / DistanceToComplete), HeadIndicator.position.y, HeadIndicator.position.z);
            }
            WinChecking();
        }
        else if (isWin && !IsBuzy && !isLoose)
        {
            // After a win, Peppa keeps walking and the UI keeps updating whenever she is not busy,
            // but WinChecking is no longer called.
            Peppa.Walk(ref traveledDistance);
            ProgressBar.fillAmount = 1 - traveledDistance / DistanceToComplete;
            HeadIndicator.position = new Vector3(Mathf.Lerp(headIndicatorStart.x, Finish.position.x, traveledDistance / DistanceToComplete), HeadIndicator.position.y, HeadIndicator.position.z);
        }
    }

    void LateUpdate()
    {
        // Up moves to a higher lane number and Down to a lower one. LineControll clamps both to 1
        // to 3.
        if (InputController.SwipeState == SwipeStates.Up)
        {
            LineControll(true);
        }
        else if (InputController.SwipeState == SwipeStates.Down)
        {
            LineControll(false);
        }
    }

    /// <summary>
    /// Costs one heart, unless Peppa is heading to the lift. Reaching exactly zero starts the loss.
    /// </summary>
    public void DecreaseMaxObstacles()
    {
        if(!PeppasControllerCorridor.Instance.IsGoingToLift)
        {
            if (MaxObstaclesToLoose > 0)
            {
                // The index is copied into a local before the tween, so the completion callback
                // shrinks the same heart that pulsed. With 5 remaining, heart 4 grows to 1.12 and
                // then shrinks to 0.
                var i = MaxObstaclesToLoose - 1;
                Health[i].GetComponent<RectTransform>().DOScale(1.12f, .5f).OnComplete(() =>
                {
                    Health[i].GetComponent<RectTransform>().DOScale(0, 1);
                });
            }
            // The decrement is not bounded by the check above, so a call at 0 goes to -1, and the
            // == 0 test below no longer fires.
            MaxObstaclesToLoose--;
        }
        
        // This runs even while heading to the lift. A call at exactly 0 would start Loose again.
        if (MaxObstaclesToLoose == 0)
        {
            StartCoroutine(Loose());
        }
    }

    /// <summary>
    /// Restores one heart, up to 5. The count is raised first, so the heart animated is the newly
    /// restored index.
    /// </summary>
    public void IncreaseMaxObstacles()
    {
        if(!PeppasControllerCorridor.Instance.IsGoingToLift)
        {
            if(MaxObstaclesToLoose < 5)
            {
                MaxObstaclesToLoose++;
                // From 4, the count becomes 5, and heart 4 pulses and settles at 0.98 scale.
                var i = MaxObstaclesToLoose - 1;
                Health[i].GetComponent<RectTransform>().DOScale(1.12f, .5f).OnComplete(() =>
                {
                    Health[i].GetComponent<RectTransform>().DOScale(.98f, 1);
                });
            }
        }
    }

    public IEnumerator Loose()
    {
        // Set before the wait, so Update stops walking at once and the resume methods already
        // refuse to restart anything.
        isLoose = true;

        yield return new WaitForSeconds(1f);
        StopSpawnAndScrolling();

        PeppasControllerCorridor.Instance.BeginSad();
    }

    /// <summary>
    /// The fade-out is scheduled 0.5 s after the call, whatever inDuration is.
    /// </summary>
    public void FadeScreen(float inDuration, float outDuration)
    {
        Fader.DOFade(1, inDuration);
        DOVirtual.DelayedCall(.5f, () =>
        {
            Fader.DOFade(0, outDuration);
        });
    }

    public void FadeScreen(float inDuration)
    {
        Fader.DOFade(1, inDuration);
    }

    public void StopSpawnAndScrolling()
    {
        stopScrolling = true;
        stopSpawning = true;
        SetNonRelativeObstaclesSpeed();
    }

    /// <summary>
    /// Ignored after a loss, so a hearing that ends late cannot restart the corridor.
    /// </summary>
    public void StartSpawnAndScrolling()
    {
        if (isLoose)
        {
            return;
        }
        stopScrolling = false;
        stopSpawning = false;
        SetRelativeObstaclesSpeed();
    }

    /// <summary>
    /// Resumes the corridor and pushes Peppa off her lane: from lane 1 she goes up to 2, and from
    /// any other lane she goes down. Lane 3 becomes 2, and lane 2 becomes 1.
    /// </summary>
    public void PeppaRepair()
    {
        if (isLoose)
        {
            return;
        }
        SetRelativeObstaclesSpeed();
        stopScrolling = false;
        stopSpawning = false;
        // LineControll does nothing while stopScrolling is set, so the flags are cleared above
        // first.
        if (PeppasControllerCorridor.Instance.CurrentLine == 1)
        {
            LineControll(true);
        }
        else
        {
            LineControll(false);
        }
    }

    public void FadeScreenHearing(float inDuration, float outDuration)
    {
        Fader.DOFade(1, inDuration).OnComplete(() => 
        {
            ZoomCamera();
            hearingObstacle.StartHearing();
            Fader.DOFade(0, outDuration);
        });
    }

    /// <summary>
    /// Timeline: the screen fades in for 0.3 s, and at full black the camera zooms and the obstacle
    /// starts hearing. It then fades out, and 1.5 s after the call EndHearing takes a second to
    /// bring the camera back before play resumes.
    /// </summary>
    public void StartHearing(Obstacle obstacleBehaviour)
    {
        hearingObstacle = obstacleBehaviour;
        StopSpawnAndScrolling();
        FadeScreenHearing(.3f, .3f);
        DOVirtual.DelayedCall(1.5f, () =>
        {
            EndHearing();
        });
    }

    public void EndHearing()
    {
        Camera.main.DOOrthoSize(5, 1);
        // The obstacle and Peppa are released only after the camera has returned, and
        // StartSpawnAndScrolling does nothing if the level has been lost meanwhile.
        Camera.main.transform.DOMove(new Vector3(0, 0, -20), 1).OnComplete(() =>
        {
            hearingObstacle.EndHearing();
            StartSpawnAndScrolling();
            Peppa.EndHearing();
        });
    }

    public void ZoomCamera()
    {
        Camera.main.orthographicSize = 3;
        // currentLineNumber is Corridor's own lane counter, so CamPositions needs at least four
        // entries.
        Camera.main.transform.position = CamPositions[currentLineNumber];
    }

    /// <summary>
    /// Skipped after a loss. Static obstacles are not restarted while Peppa heads to the lift, but
    /// moving ones still are, and IsRelativeSpeed is set in both cases.
    /// </summary>
    public void SetRelativeObstaclesSpeed()
    {
        if (isLoose)
        {
            return;
        }
        foreach (var item in obstaclesActive)
        {
            item.GetComponent<Obstacle>().SetRelativeSpeed();
        }

        foreach (var item in staticObstaclesActive)
        {
            if (PeppasControllerCorridor.Instance.IsGoingToLift)
            {
                break;
            }
            item.GetComponent<StaticObstacle>().AllowMoving();
        }
        IsRelativeSpeed = true;
    }

    public void SetNonRelativeObstaclesSpeed()
    {
        foreach (var item in obstaclesActive)
        {
            item.GetComponent<Obstacle>().SetNonRelativeSpeed();
        }

        foreach (var item in staticObstaclesActive)
        {
            item.GetComponent<StaticObstacle>().StopMoving();
        }
        IsRelativeSpeed = false;
    }

    /// <summary>
    /// Loops over every child of the container, including pooled inactive ones, not only the active
    /// list.
    /// </summary>
    public void StopStatic()
    {
        foreach (Transform t in StaticObstaclesContainer)
        {
            t.GetComponent<StaticObstacle>().StopMoving();
        }
    }

    /// <summary>
    /// Each run waits SpawningRate seconds and then starts a fresh copy of itself, so one generator
    /// is live at a time. Checks are made before the wait, so a pause takes effect on the next
    /// tick.
    /// </summary>
    private IEnumerator Generator()
    {
        // Spawning stops once 76% of the distance is walked, which is past the 37% win mark, so
        // obstacles can still appear after a win.
        if (!stopSpawning && traveledDistance <= DistanceToComplete * 0.76f)
        {
            var rand = Random.Range(0, 3);
            // The draw is repeated until it differs from the previous type, so two consecutive
            // ticks never share a type. Types 1 and 2 both lead to a static obstacle, so statics
            // can follow each other.
            while (prevSpawnType == rand)
            {
                rand = Random.Range(0, 3);
            }

            prevSpawnType = rand;

            // Only type 0 spawns a walking visitor. Other types spawn nothing while Peppa heads to
            // the lift.
            if (rand == 0)
            {
                SpawnObstacle();
            }
            else if (!PeppasControllerCorridor.Instance.IsGoingToLift)
            {
                SpawnStaticObstacle();
            }
        }
        
        yield return new WaitForSeconds(SpawningRate);
        StartCoroutine(Generator());
    }

    void SpawnStaticObstacle()
    {
        if(stopSpawning)
        {
            return;
        }
        if (staticObstaclesInactive.Count > 0)
        {
            // Gives lanes 1 to 3, never the lane used by the previous static spawn.
            var linenumber = Random.Range(1, 4);

            while (prevSpawnLine == linenumber)
            {
                linenumber = Random.Range(1, 4);
            }
            prevSpawnLine = linenumber;
            // The chosen item moves from the inactive list to the active list before it is
            // activated and placed in its lane.
            tempStaticObstacle = staticObstaclesInactive[Random.Range(0, staticObstaclesInactive.Count)].GetComponent<StaticObstacle>();
            staticObstaclesActive.Add(tempStaticObstacle.transform);
            staticObstaclesInactive.Remove(tempStaticObstacle.transform);

            tempStaticObstacle.gameObject.SetActive(true);

            tempStaticObstacle.SetCurrentLineNumber(linenumber);
            tempStaticObstacle.SetLineLayer(linenumber);
            tempStaticObstacle.SetPosition(linenumber, true);
            tempStaticObstacle.AllowMoving();
        }
    }

    void SpawnObstacle()
    {
        // With every pooled visitor already walking, there is none to spawn.
        if(stopSpawning || obstaclesInactive.Count == 0)
        {
            return;
        }

        tempObstacle = obstaclesInactive[Random.Range(0, obstaclesInactive.Count)];
        tempObstacleController = tempObstacle.GetComponent<Obstacle>();

        // A repeat of the previous type gets a single redraw, which may still return the same
        // type.
        if(tempObstacleController.type == prevObs)
        {
            tempObstacle = obstaclesInactive[Random.Range(0, obstaclesInactive.Count)];
            tempObstacleController = tempObstacle.GetComponent<Obstacle>();
        }

        prevObs = tempObstacleController.type;

        // Crutch visitors walk only lanes 1 or 2, while the others can take lanes 1 to 3.
        if (tempObstacleController.type == ObsType.Crutch)
        {
            tempWalkingLineNumber = Random.Range(1, 3);
        }
        else
        {
            tempWalkingLineNumber = Random.Range(1, 4);
        }

        if(tempObstacleController.type == ObsType.Crutch)
        {
            // A crutch visitor needs a free exit door. The door is removed from the list, so two
            // crutch visitors never share one.
            if(spawningPoints.Count > 0)
            {
                tempObstacleController.SetLineLayer(4);
                var point = Random.Range(0, spawningPoints.Count);
                tempObstacleController.SetCrutchExitDoorPosition(spawningPoints[point]);
                spawningPoints.RemoveAt(point);
                tempObstacleController.SetTempLinePosition(tempObstacleController.StartYCoordinates[tempWalkingLineNumber]);
                StartCoroutine(tempObstacleController.StartToCrutch());
            }
            else
            {
                // With no free door, the obstacle stays in the inactive pool. prevObs has already
                // been updated.
                return;
            }
        }
        else
        {
            // Walking visitors appear at SpawningX, at the height of their lane, and are activated
            // here. A crutch visitor's activation is left to StartToCrutch.
            tempObstacle.position = new Vector2(SpawningX, tempObstacleController.StartYCoordinates[tempWalkingLineNumber]);
            tempObstacleController.SetLineLayer(tempWalkingLineNumber);
            tempObstacle.gameObject.SetActive(true);
        }

        tempObstacleController.SetCurrentLineNumber(tempWalkingLineNumber);
        obstaclesInactive.Remove(tempObstacle);
        obstaclesActive.Add(tempObstacle);
    }

    /// <summary>
    /// Returns an obstacle to the pool. The next SpawnObstacle call can pick it again.
    /// </summary>
    public void RemoveObstacle(Transform item)
    {
        item.gameObject.SetActive(false);
        obstaclesActive.Remove(item);
        obstaclesInactive.Add(item);
    }

    public void RemoveStaticObstacle(Transform item)
    {
        item.gameObject.SetActive(false);
        staticObstaclesActive.Remove(item);
        staticObstaclesInactive.Add(item);
    }
    private void WinChecking()
    {
        // With DistanceToComplete 10, the win triggers at 3.7. IsFinishing makes Scrolling bring
        // in the lift.
        if (traveledDistance >= DistanceToComplete * 0.37f)
        {
            isWin = true;
            IsFinishing = true;
            print("win");
        }
    }

    public void LineControll(bool isIncreasing)
    {
        // Blocked while scrolling is halted, so swipes are ignored during hearings, after a loss
        // and once the lift has opened.
        if (stopScrolling)
        {
            return;
        }

        tempLineValue = currentLineNumber;

        if (isIncreasing)
        {
            if (currentLineNumber != 3)
            {
                ++currentLineNumber;
            }
        }
        else
        {
            if (currentLineNumber != 1)
            {
                --currentLineNumber;
            }
        }

        // Peppa is told to move only when the clamped lane actually changed, so a swipe past lane
        // 1 or 3 does nothing.
        if (currentLineNumber != tempLineValue)
        {
            Peppa.ChangeLine(LineCoordinates[currentLineNumber]);
            Peppa.SetLineLayer(currentLineNumber);
        }
    }

    public void Scrolling()
    {
        if (!IsFinishing)
        {
            // Если позиция пошла за левую границу она сдвигает спрайт в начало
            if (ScrollingElements[0].transform.position.x <= LeftOffset)
            {
                // Each tile that passes LeftOffset is placed behind the tile that precedes it in
                // the cycle, one width along minus the overlap. With a width of 20, an overlap of
                // 0.1 and tile 2 at x = 15, tile 0 moves to 34.9.
                tempVector.Set(ScrollingElements[2].transform.position.x + xElementBound - WrapOverLap, yElementPosition);
                ScrollingElements[0].transform.position = tempVector;
                // The tile just wrapped is now the rightmost, so it becomes the lift anchor.
                finishingScroll = ScrollingElements[0];
            }
            if (ScrollingElements[1].transform.position.x <= LeftOffset)
            {
                tempVector.Set(ScrollingElements[0].transform.position.x + xElementBound - WrapOverLap, yElementPosition);
                ScrollingElements[1].transform.position = tempVector;
                finishingScroll = ScrollingElements[1];
            }
            if (ScrollingElements[2].transform.position.x <= LeftOffset)
            {
                tempVector.Set(ScrollingElements[1].transform.position.x + xElementBound - WrapOverLap, yElementPosition);
                ScrollingElements[2].transform.position = tempVector;
                finishingScroll = ScrollingElements[2];
            }
        }
        else
        {
            // Wrapping stops once finishing starts. On the first finishing frame, the lift tile is
            // placed after the rightmost tile and parented to it, so it moves with that tile
            // without being moved directly.
            if(!isLiftStarted)
            {
                isLiftStarted = true;
                tempVector.Set(finishingScroll.transform.position.x + xElementBound - WrapOverLap, yElementPosition);
                ScrollingElements[3].transform.position = tempVector;
                ScrollingElements[3].transform.SetParent(finishingScroll.transform);
            }
            else
            {
                if (!stopScrolling)
                {
                    // The lift counts as arrived at x = 2.7. Scrolling then halts for good, Peppa
                    // goes to the lift and the walking obstacles lose the floor-relative speed.
                    if (ScrollingElements[3].transform.position.x <= 2.7f)
                    {
                        stopScrolling = true;
                        Peppa.LiftOpening(new Vector2(4.81f, 2.54f), new Vector2(2.044f, 2.662f));
                        foreach (var item in obstaclesActive)
                        {
                            item.GetComponent<Obstacle>().SetNonRelativeSpeed();
                        }
                    }
                }
            }
        }

        // Only tiles 0 to 2 are moved. The lift tile follows through its parent.
        if (!stopScrolling)
        {
            ScrollingElements[0].Moving(ScrollingSpeed);

            ScrollingElements[1].Moving(ScrollingSpeed);

            ScrollingElements[2].Moving(ScrollingSpeed);
        }
    }

    public void AddSpawningPoint(Transform position)
    {
        spawningPoints.Add(position);
    }

    public void RemoveSpawningPoint(Transform position)
    {
        spawningPoints.Remove(position);
    }

    /// <summary>
    /// Returns the live list itself, so changes made by a caller change the free doors used by
    /// SpawnObstacle.
    /// </summary>
    public List<Transform> GetAvailableSpawningPoints()
    {
        return spawningPoints;
    }

    /// <summary>
    /// Meetings are handled in pairs: the second report flips the first obstacle's facing and makes
    /// it choose its speed and direction again. A single report waits for the next one.
    /// </summary>
    public void WeAreMeeting(Obstacle item)
    {
        meetingContainer.Add(item);

        // The container is cleared after each pair, so a third report starts a new pair.
        if(meetingContainer.Count == 2)
        {
            meetingContainer[0].isFacingRight = !meetingContainer[0].isFacingRight;
            meetingContainer[0].ChooseSpeedAndDirection();
            meetingContainer.Clear();
        }
    }

    /// <summary>
    /// False picks the left lift's animator, and true picks the right one.
    /// </summary>
    public void LiftDoorsControll(bool state, bool isRightLift)
    {
        if(!isRightLift)
        {
            LiftAnimatorLeft.SetBool("IsOpened", state);
        }
        else
        {
            LiftAnimatorRight.SetBool("IsOpened", state);
        }
    }

    public void Back()
    {
        SceneLoader.Instance.SwitchToScene(Scenes.MainMenu);
    }
}
