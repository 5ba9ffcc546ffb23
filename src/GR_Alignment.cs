using UnityEngine;

/// <summary>
/// Places a napkin against an edge of the camera's view. The napkin waits off screen at the
/// position it has when the scene starts, and GetAlignedPosition gives the on-screen spot it
/// slides to.
/// </summary>
public class GR_Alignment : MonoBehaviour
{
    public enum hAlignment
    {
        left,
        center,
        right
    }

    public enum vAlignment
    {
        top,
        center,
        bottom
    }

    public hAlignment horizontal = hAlignment.center;
    public vAlignment vertical = vAlignment.center;

    /// <summary>
    /// World units from the named edges towards the middle of the view; for a center alignment
    /// the value moves right or up.
    /// </summary>
    public Vector2 Offsets;

    /// <summary>
    /// The position in the scene when it woke, off screen.
    /// </summary>
    [HideInInspector]
    public Vector3 StartPosition;

    void Awake()
    {
        StartPosition = transform.position;
    }

    public void SetOffsets(float x, float y)
    {
        Offsets.Set(x, y);
    }

    /// <summary>
    /// The point on the edges named by the alignments of the main camera's view, moved inwards by
    /// the offsets, at this object's own z.
    /// </summary>
    public Vector3 GetAlignedPosition()
    {
        Camera cam = Camera.main;
        Vector3 center = cam.transform.position;
        float halfHeight = cam.orthographicSize;
        float halfWidth = halfHeight * cam.aspect;

        float x;
        switch (horizontal)
        {
            case hAlignment.left:
                x = center.x - halfWidth + Offsets.x;
                break;
            case hAlignment.right:
                x = center.x + halfWidth - Offsets.x;
                break;
            default:
                x = center.x + Offsets.x;
                break;
        }

        float y;
        switch (vertical)
        {
            case vAlignment.top:
                y = center.y + halfHeight - Offsets.y;
                break;
            case vAlignment.bottom:
                y = center.y - halfHeight + Offsets.y;
                break;
            default:
                y = center.y + Offsets.y;
                break;
        }

        return new Vector3(x, y, transform.position.z);
    }
}
