/*
 * Runs a smell-cloud disease made of a particle system and a circle trigger. Init registers
 * Disease.Smell with SpawnManager and starts a loop that waits 10 to 50 s, then shows the cloud at
 * a random start position for 5 to 15 s, then hides it. While a collider named "head" stays in the
 * trigger, Update lowers the emission rate. Below 30 the disease is removed and the object is
 * deactivated. Begin stops the loop and shows the cloud until Stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SmellsCloud : MonoBehaviour
{
    ParticleSystem particles;
    bool isUnderTreating = false;
    CircleCollider2D treatArea;
    public Vector3[] StartPositions;
    /// <summary>
    /// At 6.5 per second, starting at 50, the rate falls below 30 after about 3.1 s of contact.
    /// </summary>
    float emissionRate = 50;
    private void Awake()
    {
        // The integer Range excludes 3, so only the first three StartPositions are used, and the
        // array needs at least three entries.
        transform.localPosition = StartPositions[Random.Range(0, 3)];
        treatArea = GetComponent<CircleCollider2D>();
        particles = GetComponent<ParticleSystem>();
    }

    public void Init()
    {
        StartCoroutine(PingPongStart());
        SpawnManager.Instance.AddDeseaseInList(Disease.Smell);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "head")
        {
        if (!isUnderTreating)
        {
        isUnderTreating = true;
        }
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        // Leaving only pauses treatment: emissionRate keeps its lowered value, so separate
        // contacts add up.
        if (other.name == "head")
        {
        if (isUnderTreating)
        {
        isUnderTreating = false;
        }
        }
    }

    public void Begin()
    {
        // Stopping the loop keeps the cloud from hiding on its timer.
        StopAllCoroutines();
        treatArea.enabled = true;
        particles.Play();
    }

    public void Stop()
    {
        treatArea.enabled = false;
        particles.Stop();
    }

    IEnumerator PingPongStart()
    {
        yield return new WaitForSeconds(Random.Range(10f, 50f));
        transform.localPosition = StartPositions[Random.Range(0, 3)];
        treatArea.enabled = true;
        particles.Play();
        yield return new WaitForSeconds(Random.Range(5f, 15f));
        treatArea.enabled = false;
        particles.Stop();
        // Each cycle starts a fresh coroutine instead of looping, and picks a new position.
        StartCoroutine(PingPongStart());
        yield break;
    }

    private void Update()
    {
        if (isUnderTreating)
        {
            emissionRate -= Time.deltaTime * 6.5f;
            particles.SetEmissionRate(emissionRate);
            // Reads the rate back from the particle system rather than emissionRate; once below 30
            // the disease is removed and the cloud disabled.
            if(particles.emission.rate.constantMax < 30)
            {
                isUnderTreating = false;
                SpawnManager.Instance.RemoveDeseaseInList(Disease.Smell);
                gameObject.SetActive(false);
            }
        }
    }
}
