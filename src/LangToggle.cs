using UnityEngine;

/// <summary>
/// One entry of the language list; its toggle picks the language named in lang.
/// </summary>
public class LangToggle : MonoBehaviour
{
    public Languages.Language lang;

    /// <summary>
    /// Called by the toggle when its value changes; only turning it on picks the language, so a
    /// toggle group switching the others off does not undo the choice. The open texts are
    /// re-enabled so they show it at once.
    /// </summary>
    public void ChangeLanguage(bool isOn)
    {
        if (isOn)
        {
            Languages.SetLanguage(lang);
            foreach (var text in transform.root.GetComponentsInChildren<LanguageText>())
            {
                text.enabled = false;
                text.enabled = true;
            }
        }
    }
}
