/*
 * Runs the dentist-cabinet intro and ending for the patient named in BufferManager. Start
 * activates one child of Patients and then either freezes on a zoomed "Joy" pose or runs the
 * Cartoon coroutine, which ends by loading the DentistsCabinet scene. The price flow is a chain:
 * PeppaLookAtAndTalk plays a clip and then calls ShowPrice, whose bounce ends by calling
 * Price.Instance.StartToSay; HidePrice slides the panel away and lets SayAdvice's clip length set
 * when the patient gets "GoAway". The patient field is set in Start and read by every later step.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DentistsCabinetFirst : MonoBehaviour
{
    public Transform Patients;
    public Animator Peppa;
    public SpriteRenderer Case;
    public Transform PeppasPupil1, PeppasPupil2;
    public Transform PriceTransform;
    public SpriteRenderer Fader;
    public List<Sprite> Brackets;

    GameObject patient;
    bool isHided;

    public static DentistsCabinetFirst Instance;

    void Awake()
    {
        // Each Awake overwrites the static Instance, so it points at the most recently awakened
        // cabinet; other scripts call the public price methods through it.
        Instance = this;
    }

    void Start()
    {
        Peppa.SetTrigger("CabinetIdle");

        string animal = (string)BufferManager.GetVar(BufferManager.Vars.Animal);

        // Only these four names pick a patient; any other value leaves patient null, and the final
        // branch and later animator calls then fail.
        switch (animal)
        {
            case "Racoon":
                patient = Patients.GetChild(0).gameObject;
                patient.SetActive(true);
                break;
            case "Cat":
                patient = Patients.GetChild(1).gameObject;
                patient.SetActive(true);
                break;
            case "Pig":
                patient = Patients.GetChild(2).gameObject;
                patient.SetActive(true);
                break;
            case "Puma":
                patient = Patients.GetChild(3).gameObject;
                patient.SetActive(true);
                break;
        }

        // The final state returns early, so neither Cartoon nor the music volume change runs; the
        // camera is fixed at size 1.5 and a set position to frame the patient.
        if ((string)BufferManager.GetVar(BufferManager.Vars.Cabitet) == "Final")
        {
            Case.enabled = false;
            Camera.main.orthographicSize = 1.5f;
            Camera.main.transform.position = new Vector3(0.74f, 0.78f, -150);
            patient.GetComponent<Animator>().SetTrigger("Joy");
            AudioController.PlaySound("Сияние зубов");
            return;
        }

        StartCoroutine(Cartoon());
        AudioController.SetMusicVolume(0.4f);
    }



    void GetDeseasesList()
    {
        Dictionary<Disease, int> diseaseNum = (Dictionary<Disease, int>)BufferManager.GetVar(BufferManager.Vars.Deseases);
    }

    public void PeppaLookAtAndTalk()
    {
        // Fixed local offsets point both pupils in one direction before talking.
        PeppasPupil1.localPosition = new Vector2(-0.270f, 0.335f);
        PeppasPupil2.localPosition = new Vector2(-0.067f, 0.285f);
        Peppa.SetTrigger("Talk");
        AudioController.ReleaseSounds();
        AudioController.PlaySound("hp-43");
        // The delay equals the clip length, so idle and the price reveal begin when the speech
        // ends.
        DOVirtual.DelayedCall(AudioController.GetSoundLength("hp-43"), () => {
            Peppa.SetTrigger("CabinetIdle");
            ShowPrice();
        });
    }
    public void ShowPrice()
    {
        Fader.enabled = true;
        // The sound is delayed 1 s, so it plays halfway through the 2 s bounce.
        DOVirtual.DelayedCall(1, () => { AudioController.PlaySound("Poyav zyita"); });
        // StartToSay runs only once the tween completes.
        PriceTransform.DOMove(new Vector2(-2.52f, 0.1f), 2).SetEase(Ease.OutBounce).OnComplete(() => { Price.Instance.StartToSay(); });
    }

    public void HidePrice()
    {
        // isHided is never reset here, so HidePrice acts only on its first call for this
        // component's lifetime.
        if (isHided)
        {
            return;
        }
        isHided = true;
        // After a 0.8 s pause the fader turns off and the panel slides up to y 10.17 over 2 s.
        DOVirtual.DelayedCall(0.8f, () =>
        {

        Fader.enabled = false;
        PriceTransform.DOMove(new Vector2(-2.52f, 10.17f), 2).SetEase(Ease.Linear).OnComplete(() => {
            Peppa.SetTrigger("Talk");
            // SayAdvice starts a clip at once and returns its length, which becomes the wait
            // before the patient leaves and the idle trigger fires.
            DOVirtual.DelayedCall(SayAdvice(), () => {
                patient.GetComponent<Animator>().SetTrigger("GoAway");
                Peppa.SetTrigger("CabinetIdle");

            });
        });
        });
    }

    // 0 - racoon
    // 1 - cat
    // 2 - pig
    // 3 - puma

    public float SayAdvice()
    {
        // The integer Range excludes its maximum, giving 0 to 5, one value per advice clip below.
        int advice = UnityEngine.Random.Range(0, 6);
        float sayTime = 0;
        switch (advice)
        {
            case 0:
                PlaySound("hp-27");
                sayTime = AudioController.GetSoundLength("hp-27");
                break;
            case 1:
                PlaySound("hp-28");
                sayTime = AudioController.GetSoundLength("hp-28");
                break;
            case 2:
                PlaySound("hp-29");
                sayTime = AudioController.GetSoundLength("hp-29");
                break;
            case 3:
                PlaySound("hp-30");
                sayTime = AudioController.GetSoundLength("hp-30");
                break;
            case 4:
                PlaySound("hp-31");
                sayTime = AudioController.GetSoundLength("hp-31");
                break;
            case 5:
                PlaySound("hp-32");
                sayTime = AudioController.GetSoundLength("hp-32");
                break;
        }
        return sayTime;
    }

    IEnumerator Cartoon()
    {
        // The total run is 1 s, plus the hp-9 length, plus 3 s after MouthOpen, before the scene
        // switch.
        yield return new WaitForSeconds(1);
        AudioController.PlaySound("hp-9");
        Peppa.SetTrigger("Talk");
        yield return new WaitForSeconds(AudioController.GetSoundLength("hp-9"));
        // Clears any unconsumed Talk trigger so the animator does not re-enter talking after idle
        // is set.
        Peppa.ResetTrigger("Talk");
        Peppa.SetTrigger("CabinetIdle");
        // The mouth sound lags the MouthOpen trigger by 1 s.
        DOVirtual.DelayedCall(1, () => AudioController.PlaySound("Otkr rta pasi"));
        patient.GetComponent<Animator>().SetTrigger("MouthOpen");
        yield return new WaitForSeconds(3);
        FenveFen.SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.DentistsCabinet);
    }

    void PlaySound(string name)
    {
        // Pairs ReleaseSounds with PlaySound, the same order PeppaLookAtAndTalk uses.
        AudioController.ReleaseSounds();
        AudioController.PlaySound(name);
    }
}
