/*
 * Moves one corridor obstacle along its lane and keeps its lane number, sorting layer and
 * direction in step with the `Corridor` singleton. Each frame `Update` shifts it left by
 * `speedTemp` through the rigidbody. At `leftBorder` it hands itself back to `Corridor` and
 * returns to its spawn position. Trigger callbacks report same-lane meetings, flip crossing
 * obstacles and move the obstacle off a lane held by one under review. A `Crutch` obstacle stays
 * put until `StartToCrutch` walks it out of an exit-door transform and tweens it to the Y set by
 * `SetTempLinePosition`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Obstacle : MonoBehaviour
{
    /// <summary>
    /// World position captured in `Start`; `Reset` sends the obstacle back here after it passes the
    /// left border.
    /// </summary>
    private Vector2 startPosition;

    private Vector2 tempVector;
    private Vector3 tempLocalScale;
    private Transform tempExitPosition;
    private Transform startParent;
    private Rigidbody2D rigidBody;
    /// <summary>
    /// Leftward displacement per second applied in `Update`; a negative value moves the obstacle
    /// right.
    /// </summary>
    private float speedTemp;
    private float tempLinePosition;

    private float leftBorder;
    [SerializeField] public float speed = 1.5f;
    public float[] StartYCoordinates;
    public int CurrentLine;
    public ObsType type;

    private bool canMove;

    public bool isFacingRight;
    public bool isGoingToLine = false;

    public bool isUnderRewiew;
    public bool isRewiewed;
    public bool isDoorOpened;
    public bool isReordered;
    public bool isColideWithHearing;

    public Vector2 HearingPosition;
    public Vector2[] HearingPositions;

    [SerializeField] public SpriteRenderer[] SpritesToReorder;

    Corridor GameManager;

    /// <summary>
    /// Name of the obstacle that caused the +25 sorting bump, so only leaving that same collider
    /// undoes it.
    /// </summary>
    string currentCrossObstacle;

    void Awake()
    {
        isRewiewed = true;
        GameManager = Corridor.Instance;
        startParent = transform.parent;
        rigidBody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        leftBorder = Corridor.Instance.LeftBorder;
        startPosition = transform.position;
        // A crutch gets a one-time +40 sorting order and stays still until `StartToCrutch` or
        // `AllowMoving`.
        if (type != ObsType.Crutch)
        {
            canMove = true;
        }
        else
            AddPointsToOrderLayer(40);
    }

    private void OnEnable()
    {
        // Runs on every re-enable, so pooled obstacles get a new random direction and a cleared
        // hearing-collision flag each time they reappear.
        if (type == ObsType.Crutch)
        {
            canMove = false;
            transform.rotation = Quaternion.Euler(0, 180, 0);
            isDoorOpened = false;
        }
        else
        {
            isFacingRight = Random.Range(0, 2) == 1;

            ChooseSpeedAndDirection();
        }
        isRewiewed = false;
        isColideWithHearing = false;
    }
    void Update()
    {
        if (canMove)
        {
            tempVector.Set(transform.position.x - speedTemp * Time.deltaTime, transform.position.y);
            rigidBody.MovePosition(tempVector);

            // Reaching the border both notifies `Corridor` and rewinds position, so the object can
            // be reused without being destroyed.
            if (transform.position.x <= leftBorder)
            {
                GameManager.RemoveObstacle(transform);
                Reset();
            }
        }
    }

    /// <summary>
    /// Speed in world space, ignoring scrolling: facing right gives -speed, which moves the
    /// obstacle right in `Update`.
    /// </summary>
    public void SetNonRelativeSpeed()
    {
        if (isFacingRight)
        {
            speedTemp = -speed;
        }
        else
        {
            speedTemp = speed;
        }
    }

    /// <summary>
    /// Speed relative to the scrolling corridor. With ScrollingSpeed 2 and speed 1.5, facing right
    /// gives 0.5 (slow drift left) and facing left gives 3.5.
    /// </summary>
    public void SetRelativeSpeed()
    {
        if (isFacingRight)
        {
            speedTemp = GameManager.ScrollingSpeed - speed;
        }
        else
        {
            speedTemp = GameManager.ScrollingSpeed + speed;
        }
    }

    /// <summary>
    /// Sets the sprite rotation as well as the relative speed, so it is the call to use after
    /// `isFacingRight` changes.
    /// </summary>
    public void ChooseSpeedAndDirection()
    {        
        if (isFacingRight)
        {
            transform.rotation = Quaternion.identity;
            speedTemp = GameManager.ScrollingSpeed - speed;
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
            speedTemp = GameManager.ScrollingSpeed + speed;
        }
    }

    private void Reset()
    {
        transform.position = startPosition;
        if(type == ObsType.Crutch)
        {
            // Kills the crutch's Y tween without completing it, so its `OnComplete` does not clear
            // `isGoingToLine` after the reset.
            transform.DOKill(false);
        }
        
        if (!Corridor.Instance.IsRelativeSpeed)
        {
            SetRelativeSpeed();
        }
    }

    public void ResetPosition()
    {
        transform.localPosition = new Vector2(transform.localPosition.x, StartYCoordinates[CurrentLine]);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Any same-lane obstacle lands in this branch. The later branches therefore only see
        // obstacles on another lane.
        if (coll.tag == "Obstacle" && coll.GetComponent<Obstacle>().CurrentLine == CurrentLine)
        {
            if(isUnderRewiew || coll.GetComponent<Obstacle>().isUnderRewiew)
            {
                return;
            }
            GameManager.WeAreMeeting(this);
        }
        else if (coll.tag == "Obstacle" && isGoingToLine && !coll.GetComponent<Obstacle>().isUnderRewiew)
        {
            Obstacle obs = coll.GetComponent<Obstacle>();

            obs.isFacingRight = !obs.isFacingRight;
            obs.ChooseSpeedAndDirection();

            if (!isReordered)
            {
                isReordered = true;
                currentCrossObstacle = coll.name;
                AddPointsToOrderLayer(25);
            }
        }
        else if (coll.tag == "Obstacle" && coll.GetComponent<Obstacle>().isUnderRewiew && coll.GetComponent<Obstacle>().CurrentLine == CurrentLine)
        {
            ChangeLine();
        }
        // A door on lane 3 pushes a free-moving obstacle to lane 2.
        if(coll.tag == "Door" && !isGoingToLine && CurrentLine == 3)
        {
            ChangeLine();
        }
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        // `isColideWithHearing` limits this dodge to one lane change per enable.
        if (coll.tag == "Obstacle" && coll.GetComponent<Obstacle>().isUnderRewiew && !isColideWithHearing && coll.GetComponent<Obstacle>().CurrentLine == CurrentLine)
        {
            isColideWithHearing = true;
            ChangeLine();
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if(isReordered && coll.tag == "Obstacle" && coll.name == currentCrossObstacle)
        {
            isReordered = false;
            AddPointsToOrderLayer(-25);
        }
    }

    public void SetLineLayer(int layerIndex)
    {
        foreach(SpriteRenderer sprite in SpritesToReorder)
        {
            sprite.sortingLayerName = $"Line_{layerIndex}";
        }
    }

    public void AddPointsToOrderLayer(int points)
    {
        foreach(SpriteRenderer sprite in SpritesToReorder)
        {
            sprite.sortingOrder += points;
        }
    }

    public void AllowMoving()
    {
        canMove = true;
    }

    public void SetCrutchExitDoorPosition(Transform position)
    {
        tempExitPosition = position;
    }

    public void SetTempLinePosition(float yCoordinate)
    {
        tempLinePosition = yCoordinate;
    }

    public void SetCurrentLineNumber(int number)
    {
        CurrentLine = number;
    }

    /// <summary>
    /// Lanes step 3→2, 2→1 and 1→2, each with a 0.5 s local Y tween. Any other lane number keeps
    /// its value, but the sorting layer is still reapplied.
    /// </summary>
    public void ChangeLine()
    {
        switch (CurrentLine)
        {
            case 3:
                CurrentLine = 2;
                transform.DOLocalMoveY(StartYCoordinates[CurrentLine], 0.5f);
                break;
            case 2:
                CurrentLine = 1;
                transform.DOLocalMoveY(StartYCoordinates[CurrentLine], 0.5f);
                break;
            case 1:
                CurrentLine = 2;
                transform.DOLocalMoveY(StartYCoordinates[CurrentLine], 0.5f);
                break;
        }
        SetLineLayer(CurrentLine);
    }

    /// <summary>
    /// The obstacle is placed 0.7 left of and 0.4 above the exit and parented to it. After 0.38 s
    /// it tweens out with a +150 sorting bump. It then reparents back, picks a random direction,
    /// starts moving and heads for its line.
    /// </summary>
    public IEnumerator StartToCrutch()
    {
        gameObject.SetActive(true);
        isGoingToLine = true;

        transform.position = tempExitPosition.position - new Vector3(0.7f, -0.4f);

        transform.SetParent(tempExitPosition);

        yield return new WaitForSeconds(0.38f);

        transform.DOLocalMove(new Vector3(-0.787f, -0.5f), 1f);
        AddPointsToOrderLayer(150);
        transform.DOLocalMoveX(-1.33f, 1f).OnComplete(() =>
        {
            isDoorOpened = true;
            SetLineLayer(3);
            AddPointsToOrderLayer(-150);
            transform.SetParent(startParent);

            isFacingRight = Random.Range(0, 2) == 1;


            ChooseSpeedAndDirection();
            canMove = true;
            Crutching();
        });
    }

    /// <summary>
    /// Vertical travel time depends on the current lane: 0→7 s, 1→6 s, 2→3 s, and any other lane
    /// gives 0 s. Horizontal motion from `Update` continues meanwhile.
    /// </summary>
    void Crutching()
    {
        float moveTime = 0f;

        switch (CurrentLine)
        {
            case 0:
                moveTime = 7f;
                break;
            case 1:
                moveTime = 6f;
                break;
            case 2:
                moveTime = 3f;
                break;

            default:
                break;
        }

        ChooseSpeedAndDirection();

        transform.DOMoveY(tempLinePosition, moveTime).OnComplete(()=> { isGoingToLine = false; });
    }

    public void SetNewLine(int lineIndex)
    {
        SetCurrentLineNumber(lineIndex);
        SetLineLayer(lineIndex);
        transform.DOMoveY(StartYCoordinates[lineIndex], 0.5f);
    }

    public void StopCrutching()
    {
        isGoingToLine = false;        

        transform.DOKill(false);
    }

    /// <summary>
    /// Freezes the obstacle facing left at the per-lane slot in `HearingPositions`, indexed by
    /// `CurrentLine`.
    /// </summary>
    public void StartHearing()
    {
        canMove = false;
        isFacingRight = false;
        GetComponent<Animator>().SetBool("IsHearing", true);
        transform.rotation = Quaternion.Euler(0, 180, 0);
        transform.localPosition = HearingPositions[CurrentLine];
    }

    /// <summary>
    /// Clears `isUnderRewiew`, which reopens same-lane meetings in `OnTriggerEnter2D`.
    /// </summary>
    public void EndHearing()
    {
        canMove = true;
        isUnderRewiew = false;
        GetComponent<Animator>().SetBool("IsHearing", false);
    }
}
