/*
 * Drives a door animator from its trigger: the door closes when a collider named DoorCloser enters
 * while it is open, and opens with a sound when a crutch visitor heading to its lane enters.
 */
using UnityEngine;

public class DoorState : MonoBehaviour
{
    private Animator animator;

	void Start ()
    {
        animator = GetComponentInParent<Animator>();
	}

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "DoorCloser")
        {
            if (animator.GetBool("IsOpened"))
            {
                animator.SetBool("IsOpened", false);
            }
        }
        // Only crutch obstacles currently walking out to a lane open the door.
        if(coll.tag=="Obstacle" && coll.GetComponent<Obstacle>().type == ObsType.Crutch && coll.GetComponent<Obstacle>().isGoingToLine)
        {
            AudioController.PlaySound("Koza otk dver");
            GetComponentInParent<Animator>().SetBool("IsOpened", true);
        }
    }
}
