using DG.Tweening;
using UnityEngine;

/// <summary>
/// One tooth of the mouth. DentistsCabinet marks its diseases; a stained (yellow) tooth is
/// whitened by the brush a step at a time, and the other tools treat the rest.
/// </summary>
public class Tooth : MonoBehaviour
{
    public bool IsBlack;

    [Tooltip("Shown on a broken tooth in place of the whole one")]
    public Sprite BrokenSprite;
    [Tooltip("The dark spot of a decayed tooth, hidden until the tooth gets caries")]
    public GameObject CariesSpot;
    [Tooltip("The bits of food stuck on the tooth, hidden until it gets debris")]
    public GameObject Debris;

    /// <summary>
    /// How far one brush contact moves a stained tooth towards white; 0.025 whitens it in 40
    /// physics steps (0.8 s of brushing).
    /// </summary>
    public float WhiteningStep = 0.025f;

    static readonly Color StainColor = new Color(0.93f, 0.82f, 0.35f, 1f);
    static readonly Color BlackColor = new Color(0.22f, 0.2f, 0.18f, 1f);

    private SpriteRenderer spriteRenderer;
    private bool isYellow;
    private bool isBroken;
    private bool isGap;
    private bool debrisCounted;
    private Sprite wholeSprite;
    private float whiteness;
    private bool hasBaseScale;
    private Vector3 baseScale;

    /// <summary>
    /// Marks the tooth with a disease and changes its look to match. Counting the disease is left
    /// to the caller, which tells whether it counted it.
    /// </summary>
    public void SetDisease(Disease disease, bool counted = true)
    {
        switch (disease)
        {
            case Disease.Black:
                IsBlack = true;
                SetColor(BlackColor);
                break;

            case Disease.Yellow:
                isYellow = true;
                whiteness = 0f;
                SetColor(StainColor);
                break;

            case Disease.Partless:
                isBroken = true;
                if (GetRenderer() && BrokenSprite)
                {
                    wholeSprite = GetRenderer().sprite;
                    GetRenderer().sprite = BrokenSprite;
                }
                break;

            case Disease.Caries:
                if (CariesSpot)
                {
                    CariesSpot.SetActive(true);
                }
                break;

            case Disease.Garbage:
                debrisCounted = counted;
                if (Debris)
                {
                    Debris.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// One brush step on a stained tooth. When it reaches white it stops being stained and its
    /// Yellow disease is removed, once; clean teeth are left as they are.
    /// </summary>
    public void SetWhite()
    {
        if (!isYellow)
        {
            return;
        }

        whiteness = Mathf.Clamp01(whiteness + WhiteningStep);
        SetColor(Color.Lerp(StainColor, Color.white, whiteness));

        if (whiteness >= 1f)
        {
            isYellow = false;
            SpawnManager.Instance.RemoveDeseaseInList(Disease.Yellow);
        }
    }

    /// <summary>
    /// A short pulse of the tooth's size that points it out to the player.
    /// </summary>
    public void Indicate()
    {
        // The resting size is taken before the first pulse, so pulses never stack.
        if (!hasBaseScale)
        {
            hasBaseScale = true;
            baseScale = transform.localScale;
        }
        transform.DOKill(false);
        transform.localScale = baseScale;
        transform.DOScale(baseScale * 1.2f, 0.25f).OnComplete(() =>
        {
            transform.DOScale(baseScale, 0.25f);
        });
    }

    /// <summary>
    /// The probe on the tooth clears its debris; the Garbage count drops only for debris that was
    /// counted.
    /// </summary>
    public void RemoveDebris()
    {
        if (!Debris || !Debris.activeSelf)
        {
            return;
        }

        Debris.SetActive(false);
        SpawnManager.Instance.RemoveGarbage(GetIndex());

        if (debrisCounted)
        {
            SpawnManager.Instance.RemoveDeseaseInList(Disease.Garbage);
        }
    }

    /// <summary>
    /// The syringe on a black tooth numbs it and the tooth comes out, leaving a gap for an implant.
    /// </summary>
    public void Pull()
    {
        if (!IsBlack || isGap)
        {
            return;
        }

        isGap = true;
        SpawnManager.Instance.RemoveGym(GetIndex());
        SpawnManager.Instance.DecreaseBlack();
        GetRenderer().enabled = false;
    }

    /// <summary>
    /// A tooth part let go over the broken tooth makes it whole.
    /// </summary>
    public void Mend()
    {
        if (!isBroken)
        {
            return;
        }

        isBroken = false;
        if (wholeSprite)
        {
            GetRenderer().sprite = wholeSprite;
        }
        Finish(Disease.Partless);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The minigame tools are known by the napkins that hold them. Each acts on a decayed tooth
        // only at its own stage, kept in SpawnManager's lists: the drill, then the filling, then
        // the lamp, which ends the tooth.
        SpawnManager spawn = SpawnManager.Instance;
        DentistsCabinet cabinet = DentistsCabinet.Instance;
        Transform tool = other.transform.parent;
        int index = GetIndex();

        if (tool == cabinet.Drill && spawn.CariesIndexes.Contains(index))
        {
            CariesSpot.SetActive(false);
            spawn.RemoveCaries(index);
        }
        else if (tool == cabinet.Sailprobe && spawn.SealIndexes.Contains(index))
        {
            spawn.RemoveSeal(index);
        }
        else if (tool == cabinet.Lighter && spawn.LightIndexes.Contains(index) && !spawn.TreatedTooths.Contains(index))
        {
            spawn.RemoveLightParticles(index);
            Finish(Disease.Caries);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // An implant that was let go (OnRoad) fills the gap it touches: the tooth is whole and
        // white again.
        ImplantMovable implant = other.GetComponent<ImplantMovable>();

        if (isGap && implant && implant.OnRoad)
        {
            isGap = false;
            IsBlack = false;
            GetRenderer().enabled = true;
            SetColor(Color.white);
            SpawnManager.Instance.RemoveDeseaseInList(Disease.Black);
        }
    }

    /// <summary>
    /// A treated tooth of the minigame: its count drops, and the level ends after the last one.
    /// </summary>
    private void Finish(Disease disease)
    {
        SpawnManager spawn = SpawnManager.Instance;
        spawn.RemoveToothToZoom(GetIndex());
        spawn.RemoveDeseaseInList(disease);

        if (spawn.TreatedTooths.Count == spawn.ToothsToZoom.Count)
        {
            spawn.HideMinigameNapkin();
        }
    }

    private int GetIndex()
    {
        return DentistsCabinet.Instance.Tooths.IndexOf(this);
    }

    private void SetColor(Color color)
    {
        if (GetRenderer())
        {
            GetRenderer().color = color;
        }
    }

    private SpriteRenderer GetRenderer()
    {
        if (!spriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        return spriteRenderer;
    }
}
