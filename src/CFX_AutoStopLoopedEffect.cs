/*
 * Stops the particle system, children included, effectDuration seconds after each enable, and
 * disables a CFX_Demo_Translate on the same object if one is present.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour 
{
    public float effectDuration = 2.5f;

    private float startTime = 0.0f;

    void OnEnable()
    {
        startTime = effectDuration;
    }

    void Update ()
    {
        // Skipped once the timer reaches zero, so the stop runs once per enable.
        if(startTime > 0.0f)
        {
            startTime -= Time.deltaTime;

            if (startTime <= 0.0f)
            {
                GetComponent<ParticleSystem>().Stop(true);

                CFX_Demo_Translate translate = gameObject.GetComponent<CFX_Demo_Translate>();
                if(translate != null)
                    translate.enabled = false;
            }
        }
    }
}
