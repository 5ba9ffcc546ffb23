using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tooth part the player drags; when the drag ends it slides back to startPosition.
/// </summary>
public class MovableObject : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Local position to return to, set once the part has risen onto its napkin.
    /// </summary>
    public Vector3 startPosition;

    private Vector3 screenPoint;
    private Vector3 offset;

    public void OnBeginDrag(PointerEventData eventData)
    {
        transform.DOKill(false);
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Keeps the grab point under the pointer.
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        transform.position = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.DOLocalMove(startPosition, 0.5f);
    }
}
