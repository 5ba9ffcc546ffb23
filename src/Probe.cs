using UnityEngine;

/// <summary>
/// The dental probe. It clears the debris of the teeth it touches (on layer 11, as for the brush)
/// while it is not Disabled.
/// </summary>
public class Probe : InstrumentState
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        Tooth tooth = other.GetComponent<Tooth>();

        if (other.gameObject.layer == 11 && State != InstrumentsStates.Disabled && tooth)
        {
            tooth.RemoveDebris();
        }
    }
}
