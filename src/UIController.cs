/*
 * Pauses and resumes gameplay. Pausing shows a fader, stops time and slides the resume and menu
 * buttons in, and resuming reverses this. Restart and main menu restore normal time.
 */
using DG.Tweening;
using FenveFen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
	private Vector3 PauseButtonPos;

	public RectTransform PauseButton;
	public RectTransform ResumeButton;
	public RectTransform MainMenuButton;
	public GameObject Fader;
	public bool IsPause;

	public static UIController Instance;

	private void Awake()
	{
		// Cached so BtnResume can return the pause button here.
		PauseButtonPos = PauseButton.anchoredPosition;
        Instance = this;
	}

	void Start()
	{
		Time.timeScale = 1f;
	}

    void Update()
    {
    }

    public void BtnPause()
	{
		Fader.SetActive(true);
		Time.timeScale = 0;
		// SetUpdate(true) runs these tweens on unscaled time, so they still move while timeScale
		// is 0.
		ResumeButton.DOAnchorPos(new Vector2(100, 0), 1).SetEase(Ease.OutBack).SetUpdate(true);
		MainMenuButton.DOAnchorPos(new Vector2(-100, 0), 1).SetEase(Ease.OutBack).SetUpdate(true);

		// Moves to minus twice the original x, e.g. x 80 goes to -160.
		PauseButton.DOAnchorPos(new Vector2(-(PauseButtonPos.x + PauseButtonPos.x), PauseButtonPos.y), 0.5f).SetUpdate(true);
		IsPause = true;
	}

	public void BtnResume()
	{
		Fader.SetActive(false);
		Time.timeScale = 1;
		ResumeButton.DOAnchorPos(new Vector2(470, 0), 1).SetUpdate(true);
		MainMenuButton.DOAnchorPos(new Vector2(-470, 0), 1).SetUpdate(true);

		PauseButton.DOAnchorPos(PauseButtonPos, 0.5f).SetUpdate(true);
		IsPause = false;
	}

	public void BtnRestart()
	{
		Time.timeScale = 1;
	}

	public void BtnMainMenu()
	{
		Time.timeScale = 1;
        SceneLoader.Instance.SwitchToScene(Scenes.MainMenu);
    }
}
