/*
 * Moves a clickable germ between preset waypoints and removes it when tapped. Awake picks a first
 * waypoint and randomizes Speed. Init registers the germ with SpawnManager and calls Begin, which
 * turns on movement at once and starts the animator after a random delay. FixedUpdate then steps
 * the rigidbody toward the current waypoint, picking another on arrival or on touching an object
 * tagged "Bakteria". A click plays a sound, notifies Dandruff, fires a lightning bolt at the
 * cursor, unregisters from SpawnManager and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.EventSystems;

public class Bacterium : MonoBehaviour, IPointerClickHandler
{
    public float arrivedDist = 0.3f;

    public Vector2 MinBorder, MaxBorder;
    public Vector2[] Points;
    public float Speed;

    private bool canMove;

    private Animator animator;
    private Vector2 currentTarget;
    private Rigidbody2D rigidBody;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        rigidBody = GetComponent<Rigidbody2D>();
        currentTarget = GetNewPosition();
        // Float Random.Range includes both ends, so a Speed of 2 becomes a value from 2 to 2.6,
        // drawn once per object.
        Speed = Random.Range(Speed, 1.3f * Speed);
    }

    public void Init()
    {
        SpawnManager.Instance.AddDeseaseInList(Disease.Bacteries);
        Begin();
    }

    private void FixedUpdate()
    {
        if (canMove)
        {
            MoveBetweenRandom();
        }
    }

    public void MoveBetweenRandom()
    {
        if (Vector2.Distance(transform.position, currentTarget) < arrivedDist)
        {
            currentTarget = GetNewPosition();
        }

        var dir = (currentTarget - rigidBody.position).normalized;
        // Moves Speed units per second toward the target; for example, Speed 2 with a 0.02 s fixed
        // step moves 0.04 per call.
        rigidBody.MovePosition(rigidBody.position + (dir * (Speed * Time.fixedDeltaTime)));
    }

    private void OnCollisionEnter2D(Collision2D collision2D)
    {
        if (collision2D.gameObject.tag == "Bakteria")
        {
            currentTarget = GetNewPosition();
        }
    }

    public void Begin()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        // Movement starts immediately, but the animator waits up to half a second, so germs
        // spawned together do not animate in step.
        StartCoroutine(StartMoving(Random.Range(0, 0.5f)));
        canMove = true;
    }

    IEnumerator StartMoving(float time)
    {
        yield return new WaitForSeconds(time);

        animator.enabled = true;
    }

    private Vector2 GetNewPosition()
    {
        // The int overload excludes the upper bound, so the index is in 0 to Points.Length minus
        // 1, and the current point can be picked again.
        return Points[Random.Range(0, Points.Length)];
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioController.PlaySound("BacteryKill");
        Dandruff.Instance.RemoveBact();
        LightningBoltScript.Instance.LightStart(new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -50));
        SpawnManager.Instance.RemoveDeseaseInList(Disease.Bacteries);
        Destroy(this.gameObject);
    }

}
