using DG.Tweening;
using UnityEngine;

/// <summary>
/// One tooth of the mouth. DentistsCabinet marks its diseases; a stained (yellow) tooth is
/// whitened by the brush a step at a time.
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
    private float whiteness;
    private bool hasBaseScale;
    private Vector3 baseScale;

    /// <summary>
    /// Marks the tooth with a disease and changes its look to match. Counting the disease is left
    /// to the caller.
    /// </summary>
    public void SetDisease(Disease disease)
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
                if (GetRenderer() && BrokenSprite)
                {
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
