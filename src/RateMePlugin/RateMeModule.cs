using UnityEngine;

namespace RateMePlugin
{
    /// <summary>
    /// Asks the player to rate the game by showing its dialogue panel. The first instance is kept
    /// across scene loads, together with its panel.
    /// </summary>
    public class RateMeModule : MonoBehaviour
    {
        public static RateMeModule Instance;

        /// <summary>
        /// Saved by Cabinet, one a session.
        /// </summary>
        const string SessionCounterKey = "RateSessionCounter";

        public GameObject dialoguePanel;

        [Tooltip("Sessions needed before the dialogue may be shown without bypassing")]
        public int minSessions = 3;

        void Awake()
        {
            if (!Instance)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Shows the dialogue when the thresholds are bypassed, or when the saved session count has
        /// reached minSessions. Returns whether it was shown.
        /// </summary>
        public bool ShowDialogue(bool bypassMinThresholds = false)
        {
            if (!bypassMinThresholds && PlayerPrefs.GetInt(SessionCounterKey) < minSessions)
            {
                return false;
            }

            if (!dialoguePanel)
            {
                Debug.LogWarning("RateMeModule: no dialogue panel to show");
                return false;
            }

            dialoguePanel.SetActive(true);
            return true;
        }
    }
}
