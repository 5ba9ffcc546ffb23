/*
 * Scrolls one background segment and, every 0.3 s, registers with `Corridor` those of its spawning
 * points currently inside an off-screen window to the right. Points are unregistered once they
 * leave it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollingElement : MonoBehaviour
{
    [SerializeField]
    public List<Transform> SpawningPoints;

    private Corridor corridorController;
    private Rigidbody2D cashedRigidbody;
    private Vector2 startPosition;
    private Vector2 tempVector;
    private float spawningBorder;

    void Awake()
    {
        // Half the camera view width in world units. For example, orthographic size 5 at 1920×1080
        // gives 8.89, so points count when 4 < x < 17.78.
        spawningBorder = Camera.main.orthographicSize * Screen.width / Screen.height;
        cashedRigidbody = GetComponent<Rigidbody2D>();
        startPosition = transform.position;
    }

    void Start()
    {
        corridorController = Corridor.Instance;

        InvokeRepeating("CheckingAvailablePoints", 0f, 0.3f);
    }

    void CheckingAvailablePoints()
    {
        foreach(Transform point in SpawningPoints)
        {
            if (point.position.x < 2 * spawningBorder && point.position.x > 4)
            {
                // The `Contains` checks keep each point listed at most once and remove only points
                // that are present.
                if(!corridorController.GetAvailableSpawningPoints().Contains(point))
                {
                    corridorController.AddSpawningPoint(point);
                }
                
            }
            else if(corridorController.GetAvailableSpawningPoints().Contains(point))
            {
                corridorController.RemoveSpawningPoint(point);
            }
        }
    }

    public void Reset()
    {
        transform.position = startPosition;
    }

    /// <summary>
    /// Moves left by the given speed per second through the rigidbody.
    /// </summary>
    public void Moving(float speed)
    {
        tempVector.Set(transform.position.x - speed * Time.deltaTime, transform.position.y);
        cashedRigidbody.MovePosition(tempVector);
    }

    public Rigidbody2D GetCashedRigidbody()
    {
        return cashedRigidbody;
    }
}
