using UnityEngine;

/// <summary>
/// The dentist's lamp. Its glow is turned off for the water break and back on after it.
/// </summary>
public class Light : MonoBehaviour
{
    [Tooltip("The lamp's light; its own sprite when left empty")]
    public SpriteRenderer Glow;

    public void TempDisable()
    {
        GetGlow().enabled = false;
    }

    public void TempEnable()
    {
        GetGlow().enabled = true;
    }

    private SpriteRenderer GetGlow()
    {
        if (!Glow)
        {
            Glow = GetComponent<SpriteRenderer>();
        }
        return Glow;
    }
}
