using RateMePlugin;
using UnityEngine;

public class RateScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shown on every load, ignoring the module's minimum thresholds.
        RateMeModule.Instance.ShowDialogue(bypassMinThresholds: true);
    }
}
