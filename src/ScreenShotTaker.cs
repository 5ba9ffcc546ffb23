/*
 * Saves a screenshot when KeyListener reports F12, at ScreenshotSize times screen resolution,
 * named from the current hour, minute and second; the object persists across scene loads and
 * listens only while enabled.
 */
using UnityEngine;

public class ScreenShotTaker : MonoBehaviour {
	public const KeyCode CaptureButton = KeyCode.F12;
	[Header ("Use F12 to save screenshot in Assets folder")]
	public int ScreenshotSize = 2;

	void Awake(){
		DontDestroyOnLoad (this.gameObject);
	}


	// Use this for initialization
	void Start () {
	
	}

	void OnEnable(){
		KeyListener.OnKeyPressed += this.TakeScreenShot;
	}
	void OnDisable(){
		KeyListener.OnKeyPressed -= this.TakeScreenShot;
	}


	public void TakeScreenShot(KeyCode key){
		if (key == CaptureButton)
		{
            print("Screenshot taken");
			Application.CaptureScreenshot("Sccreenshot_" + System.DateTime.Now.Hour + "-"+ System.DateTime.Now.Minute + "-" + System.DateTime.Now.Second + ".png", ScreenshotSize);
		}

	}

}
