using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Sessions played so far; Cabinet raises it and saves it as "RateSessionCounter".
    /// </summary>
    public static int RateSessionCounter;
}
