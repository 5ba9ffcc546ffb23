/*
 * Button handlers: load the scene named in SceneName, or reset progress to level one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSkipManager : MonoBehaviour
{
    public string SceneName;

    public void SwitchToScene()
    {
        SceneManager.LoadScene(SceneName);
    }

    public void ResetProgress()
    {
        ProgressManager.SetLevel(1);
    }

}
