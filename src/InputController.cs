using UnityEngine;

public enum SwipeStates
{
    None,
    Up,
    Down,
    Left,
    Right
}

/// <summary>
/// Turns a press and release of the pointer into a swipe. SwipeState holds the swipe for the frame
/// of the release and goes back to None on the next frame.
/// </summary>
public class InputController : MonoBehaviour
{
    public static SwipeStates SwipeState = SwipeStates.None;

    /// <summary>
    /// Shortest move in screen pixels, along the larger axis, that counts as a swipe.
    /// </summary>
    public float MinSwipeDistance = 50f;

    private Vector3 pressPosition;
    private bool isPressed;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        SwipeState = SwipeStates.None;

        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
            isPressed = true;
        }

        if (Input.GetMouseButtonUp(0) && isPressed)
        {
            isPressed = false;
            float dx = Input.mousePosition.x - pressPosition.x;
            float dy = Input.mousePosition.y - pressPosition.y;

            if (Mathf.Abs(dy) >= Mathf.Abs(dx))
            {
                if (Mathf.Abs(dy) > MinSwipeDistance)
                {
                    SwipeState = dy > 0 ? SwipeStates.Up : SwipeStates.Down;
                }
            }
            else if (Mathf.Abs(dx) > MinSwipeDistance)
            {
                SwipeState = dx > 0 ? SwipeStates.Right : SwipeStates.Left;
            }
        }
    }
}
