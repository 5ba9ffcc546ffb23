using System;
using UnityEngine;

/// <summary>
/// Raises OnKeyPressed once for every key that went down this frame. It lives on the first scene's
/// object and survives scene loads, so listeners in later scenes still hear it.
/// </summary>
public class KeyListener : MonoBehaviour
{
    public static event Action<KeyCode> OnKeyPressed;

    static readonly KeyCode[] keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (OnKeyPressed == null)
        {
            return;
        }

        foreach (KeyCode key in keys)
        {
            if (Input.GetKeyDown(key))
            {
                OnKeyPressed(key);
            }
        }
    }
}
