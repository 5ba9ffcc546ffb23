using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tooth part or a tool the player drags; when the drag ends it slides back to startPosition. A
/// tooth part let go over a broken tooth mends it.
/// </summary>
public class MovableObject : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Local position to return to, set once the part has risen onto its napkin.
    /// </summary>
    public Vector3 startPosition;

    private Vector3 screenPoint;
    private Vector3 offset;
    private Tooth tooth;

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
        if (tooth && DentistsCabinet.Instance.ToothsParts.Contains(transform))
        {
            tooth.Mend();
        }
        transform.DOLocalMove(startPosition, 0.5f);
    }

    /// <summary>
    /// Keeps the tooth (layer 11) under the object, the last one it came onto.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 11)
        {
            tooth = other.GetComponent<Tooth>();
        }
    }

    /// <summary>
    /// Takes the tooth the object still lies on once it holds none, as after leaving a neighbour.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (!tooth && other.gameObject.layer == 11)
        {
            tooth = other.GetComponent<Tooth>();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (tooth && other.gameObject == tooth.gameObject)
        {
            tooth = null;
        }
    }
}
