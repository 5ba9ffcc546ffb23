/*
 * Calls Corridor.Instance.PeppaRepair each time the animator exits this state.
 */
using UnityEngine;

public class HitStop : StateMachineBehaviour 
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Corridor.Instance.PeppaRepair(); 
    }
}
