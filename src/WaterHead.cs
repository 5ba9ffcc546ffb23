using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The nozzle of the water tool, a child of the object that has the Water state. While it touches
/// the teeth it rinses the mouth, and Indicator2 fills with the progress.
/// </summary>
public class WaterHead : MonoBehaviour
{
    public Image Indicator2;

    private void OnTriggerStay2D(Collider2D other)
    {
        // Teeth are on layer 11, as for the brush.
        Water water = transform.parent.GetComponent<Water>();
        if (other.gameObject.layer == 11 && water && water.State != InstrumentsStates.Disabled)
        {
            SpawnManager.Instance.WaterDamping();
        }
    }
}
