using UnityEngine;
using System.Collections;

/// <summary>
/// Shuriken's multithreaded system doesn't seem to be able to use alive particles from a deactivated-reactivated particle system.
/// We wait one frame so the PS has the time to start up, then activate the particles.
/// 
/// /!\ This doesn't prevent additional spawned particles to freeze for a frame between activation and particle system startup, 
///     but at least the original already alive pool will properly activate.
///     So it works better on already looping system, or on instant birth single shot burst.
/// </summary>
public class CFX_ShurikenThreadFix : MonoBehaviour 
{
	private ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems)
		{
			ps.enableEmission = false;
		}
		// The coroutine is started by its name as a string, so renaming WaitFrame stops it from
		// running.
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame()
	{
		// Waits one frame so the systems can start up before emission is turned back on.
		yield return null;
		
		foreach (var ps in systems)
		{
			ps.enableEmission = true;
			// Passing true also plays all child systems.
			ps.Play(true);
		}
	}

}
