using UnityEngine;

/// <summary>
/// The patient in the doctor's office; ChangeSprite shows its smile while the Joy state plays.
/// </summary>
public class Patient : MonoBehaviour
{
    public SpriteRenderer Smile;

    public void SetSmile()
    {
        Smile.enabled = true;
    }

    public void DisableSmile()
    {
        Smile.enabled = false;
    }
}
