/*
 * Handles trigger hits on a visitor's body. Meeting Peppa in the same lane starts one hearing per
 * visitor, unless she is hearing already or heading to the lift. Meeting a static obstacle in the
 * same lane makes the visitor change lanes.
 */
using UnityEngine;

public class MainBodyDetector : MonoBehaviour
{
    private Obstacle mainBehaviour;

    private void Awake()
    {
        mainBehaviour = GetComponentInParent<Obstacle>();
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag == "Player" &&
            mainBehaviour.CurrentLine == PeppasControllerCorridor.Instance.CurrentLine &&
            !PeppasControllerCorridor.Instance.IsHearing &&
            !mainBehaviour.isRewiewed &&
            !PeppasControllerCorridor.Instance.IsGoingToLift)
        {
            // A crutch visitor on lane 3 never starts a hearing. Crutch spawns pick only lanes 1
            // or 2.
            if(mainBehaviour.CurrentLine == 3 && mainBehaviour.type == ObsType.Crutch)
            {
                return;
            }

            if(mainBehaviour.isGoingToLine)
            {
                mainBehaviour.StopCrutching();
            }

            AudioController.PlaySound("hp-" + Random.Range(5, 8));

            Corridor.Instance.StartHearing(mainBehaviour);
            PeppasControllerCorridor.Instance.StartHearing();
            mainBehaviour.isUnderRewiew = true;
            mainBehaviour.isRewiewed = true;
        }

        // A crutch visitor still walking out to lanes 1 or 2 is stopped and reset before the lane
        // change. On lanes 3 or 4 it is only moved to another lane.
        if(coll.tag == "StaticObstacle" && mainBehaviour.CurrentLine == coll.GetComponent<StaticObstacle>().CurrentLine)
        {
            if(mainBehaviour.isGoingToLine && mainBehaviour.CurrentLine != 3 && mainBehaviour.CurrentLine != 4)
            {
                mainBehaviour.StopCrutching();
                mainBehaviour.ResetPosition();
            }

            mainBehaviour.ChangeLine();
        }
    }
}
