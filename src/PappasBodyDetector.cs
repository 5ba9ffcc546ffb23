/*
 * Counts a hit when the player's body touches a door, or a static obstacle in the player's lane.
 * Static obstacles only count while the player is not hearing, not heading to the lift and the
 * round is not lost.
 */
using UnityEngine;

public class PappasBodyDetector : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag == "Door" || (coll.tag == "StaticObstacle" && !PeppasControllerCorridor.Instance.IsHearing && coll.GetComponent<StaticObstacle>().CurrentLine == PeppasControllerCorridor.Instance.CurrentLine && !Corridor.Instance.isLoose && !PeppasControllerCorridor.Instance.IsGoingToLift))
        {
            // Picks one of two impact sounds with equal chance, then starts the hit animation and
            // halts spawning and scrolling.
            if(Random.Range(0,2) == 0)
                AudioController.PlaySound("Удар с птичками");
            else
                AudioController.PlaySound("Удар со звездочками");

            PeppasControllerCorridor.Instance.Hit();
            Corridor.Instance.StopSpawnAndScrolling();
        }
    }


}
