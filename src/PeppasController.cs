/*
 * Relays phone, case, greeting and scene-change calls to the Cabinet held in GameSceneManager, and
 * alternates between two footstep sounds.
 */
using UnityEngine;

public class PeppasController : MonoBehaviour
{
	public Cabinet GameSceneManager;
    bool stepInverse;

	public void PhoneLifting()
	{
		GameSceneManager.PhoneLifting();
	}

	public void PhoneDroping()
	{
		GameSceneManager.PhoneDroping();
	}

	public void CaseLifting()
	{
		GameSceneManager.CaseLifting();
	}

    public void SayAllo()
    {
       GameSceneManager.SayAllo();
    }

    public void StartNextScene()
    {
       GameSceneManager.StartNextScene();
    }

    public void Step()
    {
        // The flag starts false and is flipped before it is tested, so the first call plays
        // Г_Шаг1, the second Г_Шаг2, and so on.
        stepInverse = !stepInverse;
        if (stepInverse)
        {
            AudioController.PlaySound("Г_Шаг1");
        }
        else
        {
            AudioController.PlaySound("Г_Шаг2");
        }
    }
}
