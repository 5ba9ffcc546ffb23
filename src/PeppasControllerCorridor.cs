/*
 * Drives the player character in the corridor as a scene-wide singleton. It tweens lane changes,
 * keeps sprite sorting layers and `CurrentLine` in step, and toggles `Corridor.IsBuzy` during hits
 * and hearings. It also runs two scene exits: the lift sequence and the walk back that loads the
 * cabinet scene.
 */
using FenveFen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class PeppasControllerCorridor : MonoBehaviour
{
    [SerializeField] public SpriteRenderer[] SpritesToReorder;

    public Animator AnimController;
    public int CurrentLine = 1;
    public bool IsHearing = false;
    public bool IsGoingToLift = false;
    public static PeppasControllerCorridor Instance;
    public Transform PositionController;
    public SpriteRenderer Shadow;

    private bool stepInverse;
    void Awake()
    {
        // Other scripts reach the player through `Instance`; the most recently awakened controller
        // replaces any earlier one.
        Instance = this;
    }

    void OnEnable()
    {
        if (SceneManager.GetActiveScene().name == "Lift")
        {
            AnimController.SetTrigger("Idle");
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Only tweens the Y position; callers update the lane index separately through `SetLineLayer`.
    /// </summary>
    public void ChangeLine(float yCoordinate)
    {
        transform.DOMoveY(yCoordinate, 0.2f).SetEase(Ease.OutBack);
        AudioController.PlaySound("UpDownPepa");
    }

    /// <summary>
    /// Adds elapsed frame time to the caller's counter, so the distance is measured in seconds
    /// walked.
    /// </summary>
    public void Walk(ref float traveledDistance)
    {
        traveledDistance += Time.deltaTime;
    }

    public void SetLineLayer(int layerIndex)
    {
        foreach (SpriteRenderer sprite in SpritesToReorder)
        {
            sprite.sortingLayerName = $"Line_{layerIndex}";
        }

        // The sorting layer index doubles as the lane number read by `PappasBodyDetector` and
        // `EndHearing`.
        CurrentLine = layerIndex;
    }

    /// <summary>
    /// Walks to `waitingPos` over 3 s, then snaps to x 3.63 and opens the doors. After 1 s it walks
    /// into `openingPos` while shrinking, hides the shadow, moves to layer 4 and closes the doors.
    /// One more second later the Lift scene loads. `IsGoingToLift` stops static obstacles from
    /// counting as hits along the way.
    /// </summary>
    public void LiftOpening(Vector2 waitingPos, Vector2 openingPos)
    {
        Corridor.Instance.StopStatic();
        IsGoingToLift = true;
        transform.DOMove(waitingPos, 3f).OnComplete(() => {
            AudioController.PlaySound("Лифт открылся2");
            AnimController.SetTrigger("Idle");
            transform.rotation = Quaternion.identity;
            transform.position = new Vector2(3.63f, transform.position.y);
            Corridor.Instance.LiftDoorsControll(true, false);
            DOVirtual.DelayedCall(1f, () => AnimController.SetTrigger("Walk"));
            transform.DOScale(0.6689783f, 1f).SetDelay(1f);
            transform.DOMove(openingPos, 1f).SetDelay(1f).OnComplete(() => { 
                Shadow.enabled = false;
                AnimController.SetTrigger("Idle");
                SetLineLayer(4);
                Corridor.Instance.LiftDoorsControll(false, false);
                AudioController.PlaySound("Лифт открылся2");
                DOVirtual.DelayedCall(1f, () => SceneLoader.Instance.SwitchToScene(Scenes.Lift));
            });
        });
    }

    public void IsNotBuzy()
    {        
        Corridor.Instance.IsBuzy = false;
        Instance.IsHearing = false;
    }

    public void Hit()
    {
        Corridor.Instance.DecreaseMaxObstacles();

        Corridor.Instance.IsBuzy = true;
        AnimController.SetTrigger("Hit");
        // Setting `IsHearing` also makes `PappasBodyDetector` ignore static obstacles until
        // `IsNotBuzy` or `EndHearing` clears it.
        Instance.IsHearing = true;
    }

    /// <summary>
    /// Alternates between two footstep sounds on successive calls.
    /// </summary>
    public void Step()
    {
        stepInverse = !stepInverse;

        if(stepInverse)
            AudioController.PlaySound("Г_Шаг1");
        else
            AudioController.PlaySound("Г_Шаг2");
    }

    public void BeginSad()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - 0.3f);
        transform.DOKill(false);

        AnimController.SetBool("BeginSad", true);
    }

    public void GoAway()
    {
        transform.rotation = Quaternion.identity;

        StartCoroutine(GoBack());
    }

    public void FixPosition()
    {
        transform.position = new Vector3(-4f, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Loading is timed by the sound's own length through `LoadCabinet`, running alongside a 5 s
    /// fade and a 10 s walk to x -12.
    /// </summary>
    public IEnumerator GoBack()
    {
        AudioController.PlaySound("hp-8");
        StartCoroutine(LoadCabinet());

        Corridor.Instance.FadeScreen(5f);
        yield return new WaitForSeconds(0.1f);

        transform.DOMoveX(-12f, 10f);
    }

    public IEnumerator LoadCabinet()
    {
        yield return new WaitForSeconds(AudioController.GetSoundLength("hp-8"));
        SceneLoader.Instance.SwitchToScene(Scenes.Cabinet);
    }

    public void StartHearing()
    {
        Corridor.Instance.IncreaseMaxObstacles();
        Corridor.Instance.IsBuzy = true;
        IsHearing = true;
        AnimController.SetBool("Hearing", true);
    }

    public void EndHearing()
    {
        Corridor.Instance.IsBuzy = false;
        IsHearing = false;
        AnimController.SetBool("Hearing", false);

        // The character drops 0.3 and returns to its lane Y 1.7 s later. Win and loss are checked
        // again at that moment, since either can happen during the delay.
        if (!Corridor.Instance.isLoose && !Corridor.Instance.isWin)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - 0.3f);
            DOVirtual.DelayedCall(1.7f, delegate
            {
                if (!Corridor.Instance.isLoose && !Corridor.Instance.isWin)
                {
                    transform.position = new Vector2(transform.position.x, Corridor.Instance.LineCoordinates[CurrentLine]);
                }
            });
        }
    }
}
