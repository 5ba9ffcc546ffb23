/*
 * Moves a lane-bound obstacle left at the corridor's scrolling speed once `AllowMoving` is called.
 * At `leftBorder` it stops and hands itself back to `Corridor`.
 */
using UnityEngine;

public class StaticObstacle : MonoBehaviour
{
    public int CurrentLine;
    public float[] StartYCoordinates;

    private Rigidbody2D rigidBody;
    private float leftBorder;
    private SpriteRenderer spriteRenderer;
    private Vector2 tempVector;
    private bool canMove;
    private float speed;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rigidBody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        leftBorder = Corridor.Instance.LeftBorder;
        // The speed is read once here, so later changes to `ScrollingSpeed` do not affect an
        // obstacle that has already started.
        speed = Corridor.Instance.ScrollingSpeed;
    }

    void Update()
    {
        if (canMove)
        {
            tempVector.Set(transform.position.x - speed * Time.deltaTime, transform.position.y);
            rigidBody.MovePosition(tempVector);

            if (transform.position.x <= leftBorder)
            {
                // Movement stops before `Corridor` is notified, so the removal is reported only
                // once.
                StopMoving();
                Corridor.Instance.RemoveStaticObstacle(transform);
            }
        }
    }

    public void StopMoving()
    {
        canMove = false;
    }

    public void AllowMoving()
    {
        canMove = true;
    }

    /// <summary>
    /// Places the obstacle at the spawn X in the lane's Y. With `isStatic` set it sits 1 unit
    /// further left.
    /// </summary>
    public void SetPosition(int number, bool isStatic)
    {
        if (isStatic)
        {
            transform.localPosition = new Vector2(Corridor.Instance.SpawningX - 1f, StartYCoordinates[number]);
        }
        else
            transform.localPosition = new Vector2(Corridor.Instance.SpawningX, StartYCoordinates[number]);
    }

    public void SetCurrentLineNumber(int number)
    {
        CurrentLine = number;
    }

    public void SetLineLayer(int layerIndex)
    {
        spriteRenderer.sortingLayerName = $"Line_{layerIndex}";
    }
}
