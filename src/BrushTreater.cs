/*
 * Whitens any Tooth on layer 11 that stays inside this trigger while MainBehaviour is not
 * Disabled.
 */
using UnityEngine;

public class BrushTreater : MonoBehaviour
{
    public InstrumentState MainBehaviour;


    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == 11 && MainBehaviour.State != InstrumentsStates.Disabled && other.GetComponent<Tooth>())
        {
            other.GetComponent<Tooth>().SetWhite();
        }
    }

}
