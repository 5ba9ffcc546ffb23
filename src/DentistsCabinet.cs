using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The treatment scene's references and the setup of the mouth: it marks the teeth with their
/// diseases, registers them with SpawnManager, and slides the level's napkins in and out.
/// </summary>
public class DentistsCabinet : MonoBehaviour
{
    public static DentistsCabinet Instance;

    [Header("Napkins with their tools")]
    public Transform Probe;
    public Transform SalivaI;
    public Transform WaterStart;
    public Transform Syringe;
    public Transform Dandruff;
    public Transform Toothbrush;
    public Transform Spray;

    [Header("Minigame tools")]
    public Transform NextPoint;
    public Transform Drill;
    public Transform Water;
    public Transform Lighter;
    public Transform Glass;
    public Transform Sailprobe;
    public Transform Toothparts;

    /// <summary>
    /// The napkins of the current level; SpawnManager fills it.
    /// </summary>
    public List<Transform> Napkins = new List<Transform>();
    public List<Transform> ToothsParts;

    /// <summary>
    /// The 24 teeth; each pool below holds one object a tooth, at the tooth's index.
    /// </summary>
    public List<Tooth> Tooths;
    public List<GameObject> GymParticlesPull;
    public List<GameObject> CariesParticlesPull;
    public List<GameObject> GarbageParticlesPull;
    /// <summary>
    /// Inactive in the scene; SpawnCaries turns on those of the decayed teeth, whose filling later
    /// waits for the lamp.
    /// </summary>
    public List<GameObject> SealParticlesPull;

    /// <summary>
    /// When true the level has no stained teeth, and SpawnYellow leaves the teeth alone.
    /// </summary>
    public bool WithoutYellow;

    public float NapkinsMoveTime = 2f;

    private readonly Dictionary<Transform, Vector3> napkinsPositions = new Dictionary<Transform, Vector3>();

    void Awake()
    {
        Instance = this;
    }

    public void SpawnBlack(int[] indexes)
    {
        foreach (int index in indexes)
        {
            MarkTooth(index, Disease.Black, true);
        }
    }

    public void SpawnBroken(int[] indexes)
    {
        foreach (int index in indexes)
        {
            MarkTooth(index, Disease.Partless, true);
        }
    }

    public void SpawnYellow(int index)
    {
        if (WithoutYellow)
        {
            return;
        }
        MarkTooth(index, Disease.Yellow, true);
    }

    public void SpawnCaries(int index)
    {
        MarkTooth(index, Disease.Caries, true);

        if (SealParticlesPull != null && index < SealParticlesPull.Count)
        {
            SealParticlesPull[index].SetActive(true);
        }
    }

    public void SpawnGarbage(int index)
    {
        MarkTooth(index, Disease.Garbage, true);
    }

    /// <summary>
    /// Shows debris on the tooth without counting it as a disease to treat.
    /// </summary>
    public void SpawnGarbageOnly(int index)
    {
        MarkTooth(index, Disease.Garbage, false);
    }

    /// <summary>
    /// Sets which screen corner the napkin slides to: its side, and "top" or "bottom" (anything
    /// else centres it vertically).
    /// </summary>
    public void ChangeNapkinAlignmentPosition(Transform napkin, GR_Alignment.hAlignment horizontal, string vertical)
    {
        GR_Alignment alignment = napkin.GetComponent<GR_Alignment>();
        alignment.horizontal = horizontal;

        switch (vertical)
        {
            case "top":
                alignment.vertical = GR_Alignment.vAlignment.top;
                break;
            case "bottom":
                alignment.vertical = GR_Alignment.vAlignment.bottom;
                break;
            default:
                alignment.vertical = GR_Alignment.vAlignment.center;
                break;
        }
    }

    /// <summary>
    /// Keeps the on-screen spot of each napkin, worked out once the offsets for the screen shape
    /// are set.
    /// </summary>
    public void CashingNapkinsPosition()
    {
        napkinsPositions.Clear();
        foreach (Transform napkin in Napkins)
        {
            napkinsPositions[napkin] = napkin.GetComponent<GR_Alignment>().GetAlignedPosition();
        }
    }

    public void ShowInstruments()
    {
        AudioController.PlaySound("Poyav instrym");

        foreach (Transform napkin in Napkins)
        {
            Vector3 target;
            if (!napkinsPositions.TryGetValue(napkin, out target))
            {
                target = napkin.GetComponent<GR_Alignment>().GetAlignedPosition();
            }
            napkin.DOMove(target, NapkinsMoveTime).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Sends the level's napkins back off screen, to where they started.
    /// </summary>
    public void HideInstruments()
    {
        foreach (Transform napkin in Napkins)
        {
            napkin.DOMove(napkin.GetComponent<GR_Alignment>().StartPosition, NapkinsMoveTime).SetEase(Ease.InBack);
        }
    }

    private void MarkTooth(int index, Disease disease, bool register)
    {
        Tooths[index].SetDisease(disease, register);

        if (register)
        {
            SpawnManager.Instance.AddDeseaseInList(disease);
        }
    }
}
