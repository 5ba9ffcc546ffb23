/*
 * Shows the Patient's smile while this Animator state is active, switching it on at entry and off
 * at exit.
 */
using UnityEngine;

public class ChangeSprite : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Expects a Patient on the Animator's GameObject; otherwise GetComponent returns null and
        // this call throws.
        animator.GetComponent<Patient>().SetSmile();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<Patient>().DisableSmile();
    }

}
