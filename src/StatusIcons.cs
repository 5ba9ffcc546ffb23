using DG.Tweening;
using UnityEngine;

/// <summary>
/// The next-tooth button: it slides between its start and end local positions.
/// </summary>
public class StatusIcons : MonoBehaviour
{
    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public float MoveTime = 0.5f;

    public void MoveToStart()
    {
        transform.DOKill(false);
        transform.DOLocalMove(StartPoint, MoveTime).SetEase(Ease.OutBack);
    }

    public void MoveToEnd()
    {
        transform.DOKill(false);
        transform.DOLocalMove(EndPoint, MoveTime).SetEase(Ease.InBack);
    }
}
