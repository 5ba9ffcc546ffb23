/*
 * While enabled, an Escape press from KeyListener, or a direct Action call, asks the SceneLoader
 * singleton to switch to target_scene, which is ignored while another transition runs.
 */
using UnityEngine;

public class SwitchBackToScene : MonoBehaviour
{
    public FenveFen.Scenes target_scene;
    void OnEnable()
    {
        KeyListener.OnKeyPressed += this.ProcessKey;
    }
    void OnDisable()
    {
        KeyListener.OnKeyPressed -= this.ProcessKey;
    }


    public void ProcessKey(KeyCode key)
    {
        if (key == KeyCode.Escape)
        {
            Action();
        }

    }

    public void Action()
    {
        FenveFen.SceneLoader.Instance.SwitchToScene(target_scene, FenveFen.SceneLoader.TransitionMethod.Default);
    }

}
