using DG.Tweening;
using UnityEngine;

/// <summary>
/// The price board in the doctor's office. It reads out the price, then asks to be taken away.
/// </summary>
public class Price : MonoBehaviour
{
    public static Price Instance;

    public string PriceLine = "hp-44";

    void Awake()
    {
        Instance = this;
    }

    public void StartToSay()
    {
        AudioController.PlaySound(PriceLine);
        DOVirtual.DelayedCall(AudioController.GetSoundLength(PriceLine), () =>
        {
            DentistsCabinetFirst.Instance.HidePrice();
        });
    }
}
