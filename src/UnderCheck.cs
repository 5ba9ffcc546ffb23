/*
 * Watches a child collider of an `Obstacle` and, as it crosses the `line_1` or `line_2` markers,
 * sets the parent's lane and sorting layer. The choice depends on whether the marker is below or
 * above.
 */
using UnityEngine;

public class UnderCheck : MonoBehaviour
{
    Obstacle parentBehaviour;

    void Awake()
    {
        // The child box would otherwise overlap the parent's own box.
        Physics2D.IgnoreCollision(GetComponent<BoxCollider2D>(), transform.parent.GetComponent<BoxCollider2D>());
        parentBehaviour = transform.GetComponentInParent<Obstacle>();
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // A marker below this collider gives the marker's lane number, and one above gives the
        // next higher number: `line_2` below means lane 2, `line_2` above means lane 3. An equal Y
        // matches no branch.
        if (coll.name == "line_2" && coll.transform.position.y < transform.position.y)
        {
                    parentBehaviour.SetLineLayer(2);
                    parentBehaviour.SetCurrentLineNumber(2);
        }
        else if (coll.name == "line_2" && coll.transform.position.y > transform.position.y)
        {
            parentBehaviour.SetLineLayer(3);
            parentBehaviour.SetCurrentLineNumber(3);
        }
        else if (coll.name == "line_1" && coll.transform.position.y < transform.position.y)
        {
                    parentBehaviour.SetLineLayer(1);
                    parentBehaviour.SetCurrentLineNumber(1);
        }
        else if (coll.name == "line_1" && coll.transform.position.y > transform.position.y)
        {
            parentBehaviour.SetLineLayer(2);
            parentBehaviour.SetCurrentLineNumber(2);
        }
    }
}
