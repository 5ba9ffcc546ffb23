using DG.Tweening;
using UnityEngine;

/// <summary>
/// The water tool. It lies on its napkin (its parent); for the water break the napkin is moved and
/// enlarged, and SetStartNapkinsPosition brings it back.
/// </summary>
public class Water : InstrumentState
{
    public static Water Instance;

    private Vector3 napkinPosition;
    private Vector3 napkinScale;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Keeps the napkin's current position and scale, to return to after the water break.
    /// </summary>
    public void SetNapkinFields()
    {
        napkinPosition = transform.parent.position;
        napkinScale = transform.parent.localScale;
    }

    public void SetStartNapkinsPosition()
    {
        transform.parent.DOMove(napkinPosition, 2f).SetEase(Ease.OutBack);
        transform.parent.DOScale(napkinScale, 2f);
    }
}
