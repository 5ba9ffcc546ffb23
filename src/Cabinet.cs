/*
 * Runs the cabinet scene's scripted intro. On start it updates a saved session counter, starts the
 * background music at reduced volume and runs a coroutine that chains camera zoom, character
 * animations and voice clips, ending with a ringing phone. PeppasController forwards the phone,
 * case, greeting and scene-change calls into this class. The static IsSecondPlay flag outlives
 * scene loads, so once StartNextScene has set it, later visits skip the opening clip.
 */
using UnityEngine;
using System.Collections;
using FenveFen;
using UnityEngine.UI;

public class Cabinet : MonoBehaviour 
{
	public string BackMusic = "GameBackground";

    public SpriteRenderer phoneDropped;
    public SpriteRenderer caseDropped;
    public SpriteRenderer caseShadow;
    public Animator phonesAnimator;
    public Animator peppasAnimator;
    public Animator camerasAnimator;
    public Text dialog;

    private bool IsStart;
    public static bool IsSecondPlay;

	void Start () 
	{
			// On the first run the counter is stored as 1. On later runs the stored value is
			// loaded into MainMenuController.RateSessionCounter, incremented and written back, so
			// a stored 3 becomes 4.
			if(!PlayerPrefs.HasKey("RateSessionCounter"))
			{
				PlayerPrefs.SetInt("RateSessionCounter",1);
				
			}
			else
			{
				MainMenuController.RateSessionCounter=	PlayerPrefs.GetInt("RateSessionCounter");
				MainMenuController.RateSessionCounter++;
				PlayerPrefs.SetInt("RateSessionCounter",MainMenuController.RateSessionCounter);
			}
			PlayerPrefs.Save();

		AudioController.PlayMusic(BackMusic);
        // A repeat visit goes through PlayCabinetCartoon, whose IsStart guard lets the speech
        // coroutine start only once per instance.
        if (!IsSecondPlay)
        {
           StartCoroutine(CabinetSpeech());
        }
        else
        {
            PlayCabinetCartoon();
        }
        AudioController.SetMusicVolume(0.4f);
	}

    public void PlayCabinetCartoon()
    {
        if (!IsStart && IsSecondPlay)
        {
            IsStart = true;
            StartCoroutine(CabinetSpeech());
        }
    }

    IEnumerator CabinetSpeech()
    {
        // Only the first visit adds the 1s lead-in, the zoom and the hp-2 clip. Each voice wait
        // uses the clip's own length, so the next step begins when the clip ends.
        if (!IsSecondPlay)
        {
            yield return new WaitForSeconds(1f);
            camerasAnimator.SetTrigger("Zoom"); yield return new WaitForSeconds(3f);
            peppasAnimator.SetTrigger("AboutMe");
            AudioController.PlaySound("hp-2"); yield return new WaitForSeconds(AudioController.GetSoundLength("hp-2"));
        }
        camerasAnimator.SetTrigger("Zoom"); yield return new WaitForSeconds(2f);
        peppasAnimator.SetTrigger("AboutMe");
        AudioController.PlaySound("hp-3"); yield return new WaitForSeconds(AudioController.GetSoundLength("hp-3"));
        peppasAnimator.SetTrigger("Idle");
		// Ringing stays true until PhoneDroping sets it back to false.
		phonesAnimator.SetBool("Ringing", true);
        AudioController.PlaySound("phoneRing"); yield return new WaitForSeconds(2f);
        peppasAnimator.SetTrigger("PhoneAnswering"); yield return new WaitForSeconds(1f);
        AudioController.PlaySound("Стул");
    }


    IEnumerator CabinetSpeechSecond()
    {
        AudioController.PlaySound("hp-4"); yield return new WaitForSeconds(AudioController.GetSoundLength("hp-4"));
        peppasAnimator.SetTrigger("GoAway");
        // Clearing any pending Zoom trigger keeps it from firing after Revert.
        camerasAnimator.ResetTrigger("Zoom");
        camerasAnimator.SetTrigger("Revert");
    }

	public void PhoneLifting()
	{
        if (AudioController.IsSoundPlaying("phoneRing"))
        {
            AudioController.StopSound("phoneRing");
        }
		peppasAnimator.ResetTrigger("PhoneAnswering");
        // Sort order drops to 15 while the phone is hidden. PhoneDroping raises it to 20 when the
        // phone is shown again.
        phoneDropped.sortingOrder = 15;
		phoneDropped.enabled = false;
	}

	public void PhoneDroping()
	{
        phonesAnimator.SetBool("Ringing", false);
        phoneDropped.enabled = true;
        phoneDropped.sortingOrder = 20;
    }

	public void CaseLifting()
	{
		caseDropped.enabled = false;
		caseShadow.enabled = false;
    }

    public void SayAllo()
    {
        StartCoroutine(CabinetSpeechSecond());
    }

    public void StartNextScene()
    {
        // The flag is static, so it survives the scene switch and the next load of this scene
        // takes the shorter path.
        IsSecondPlay = true;
        SceneLoader.Instance.SwitchToScene(Scenes.Corridor);
    }
}
