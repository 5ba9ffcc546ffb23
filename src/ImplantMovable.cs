/*
 * Drags an implant with the pointer and tweens it back to its parent when released. At rest it
 * sits at 65% scale with its child shadow shown. A drag hides the shadow and restores full scale,
 * and ending the drag shrinks it again and returns it over 1 s, with OnRoad true until it arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ImplantMovable : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool OnRoad = false;
    GameObject shadow;
    private Vector3 screenPoint;
    private Vector3 offset;
    Vector3 cursorPoint;
    Vector3 cursorPosition;
    Quaternion startRotation;
    string collName;

    private void Awake()
    {
        shadow = transform.GetChild(0).gameObject;
        startRotation = transform.rotation;
        // Begin divides and end multiplies, so scale stays right only if each begin drag is
        // followed by an end drag.
        transform.localScale *= 0.65f;
    }

    public void ResetRotation()
    {
        transform.rotation = startRotation;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
       shadow.SetActive(false);
        transform.localScale /= 0.65f;
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // Keeps the grab point: object at x 2 and cursor at x 1.5 gives an offset of 0.5, so
        // moving the cursor to 3 puts the object at 3.5.
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Reuses the depth from begin drag so the cursor converts at the object's depth.
        cursorPoint.Set(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
        transform.position = cursorPosition;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        OnRoad = true;
        transform.localScale *= 0.65f;
        // The shadow returns and OnRoad clears only when the return tween completes.
        transform.DOMove(transform.parent.position, 1).OnComplete(() => { shadow.SetActive(true); OnRoad = false; });
    }

}
