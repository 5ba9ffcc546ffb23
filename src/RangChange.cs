/*
 * Tracks rank progress saved in PlayerPrefs and animates a rank window's fill bar and icon. Start
 * picks the rank icon and per-step fill size from the saved XP and sets the bar's target. Raising
 * isRangShow makes Update add 100 XP locally, show the window and run RangFilling toward the
 * target. Once the bar is full, Update saves the XP, animates the icon and zeroes the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RangChange : MonoBehaviour
{
	public RectTransform rangWindow;
	public Image rangBarFilling; 
	public Image rangMain;
	float speedFilling=1f;
	/// <summary>
	/// Fill level that RangFilling grows the bar toward; Start sets it and Update zeroes it when
	/// the bar fills.
	/// </summary>
	float sizeFilling;
	public Sprite rang1, rang2, rang3, rang4, rang5, rang6, rang7, rang8;
	/// <summary>
	/// Set elsewhere to trigger one show-and-fill pass.
	/// </summary>
	public static bool isRangShow;
	/// <summary>
	/// Local XP count, written to RangXP only when the bar reaches full.
	/// </summary>
	int rangXP;
	/// <summary>
	/// Copy of the bar's fill written by RangFilling so Update can detect a full bar.
	/// </summary>
	float fillAmount;
	bool isRangAnim;

    void Awake()
    {
    	rangWindow.DOScale(0,0);
    }

    void Start()
    {
    	// The saved value survives only when the saved XP matches no band below, since each band
    	// overwrites it.
    	sizeFilling = PlayerPrefs.GetFloat("SizeFilling");

    	if(PlayerPrefs.GetInt("RangXP")==0){
    	    PlayerPrefs.SetInt("Rang_"+0, -1);
    		sizeFilling=1f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=100 && PlayerPrefs.GetInt("RangXP")<=200){
    	    rangMain.sprite = rang1;
    	    PlayerPrefs.SetInt("Rang_"+0, 0);
            sizeFilling=0.5f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=300 && PlayerPrefs.GetInt("RangXP")<=500){
    	    rangMain.sprite = rang2;
    	    PlayerPrefs.SetInt("Rang_"+1, 1);
            sizeFilling=0.34f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=600 && PlayerPrefs.GetInt("RangXP")<=900){
    		rangMain.sprite = rang3;
    		PlayerPrefs.SetInt("Rang_"+2, 2);
    		sizeFilling=0.25f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=1000 && PlayerPrefs.GetInt("RangXP")<=1400){
    	    rangMain.sprite = rang4;
    	    PlayerPrefs.SetInt("Rang_"+3, 3);
            sizeFilling=0.2f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=1500 && PlayerPrefs.GetInt("RangXP")<=2000){
    	    rangMain.sprite = rang5;
    	    PlayerPrefs.SetInt("Rang_"+4, 4);
            sizeFilling=0.17f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=2100 && PlayerPrefs.GetInt("RangXP")<=2700){
    	    rangMain.sprite = rang6;
    	    PlayerPrefs.SetInt("Rang_"+5, 5);
            sizeFilling=0.15f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=2800 && PlayerPrefs.GetInt("RangXP")<=3400){
    	    rangMain.sprite = rang7;
    	    PlayerPrefs.SetInt("Rang_"+6, 6);
            sizeFilling=0.125f;
    	}
    	else if(PlayerPrefs.GetInt("RangXP")>=3500 && PlayerPrefs.GetInt("RangXP")<=4200){
    	    rangMain.sprite = rang8;
    	    PlayerPrefs.SetInt("Rang_"+7, 7);
            sizeFilling=0.12f;
    	}
        rangXP = PlayerPrefs.GetInt("RangXP");

        // A full saved bar restarts empty, with the target left at one step.
        if(PlayerPrefs.GetFloat("Filling")>=1f){
            rangBarFilling.fillAmount=0f;
        }
        else{
            rangBarFilling.fillAmount = PlayerPrefs.GetFloat("Filling");
            // An unfinished bar aims one step past its saved fill and saves that target.
            sizeFilling = PlayerPrefs.GetFloat("Filling") + sizeFilling;
            PlayerPrefs.SetFloat("SizeFilling", sizeFilling);
        }
    }

    void Update()
    {
    	// Swaps the icon only when the saved XP sits exactly on one of these values, checked every
    	// frame.
    	if(PlayerPrefs.GetInt("RangXP")==100){
    	    rangMain.sprite = rang1;
    	    PlayerPrefs.SetInt("Rang_"+0, 0);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==200){
    	    rangMain.sprite = rang2;
    	    PlayerPrefs.SetInt("Rang_"+1, 1);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==500){
    		rangMain.sprite = rang3;
    		PlayerPrefs.SetInt("Rang_"+2, 2);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==900){
    	    rangMain.sprite = rang4;
    	    PlayerPrefs.SetInt("Rang_"+3, 3);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==1400){
    	    rangMain.sprite = rang5;
    	    PlayerPrefs.SetInt("Rang_"+4, 4);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==2000){
    	    rangMain.sprite = rang6;
    	    PlayerPrefs.SetInt("Rang_"+5, 5);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==2700){
    	    rangMain.sprite = rang7;
    	    PlayerPrefs.SetInt("Rang_"+6, 6);
    	}
    	else if(PlayerPrefs.GetInt("RangXP")==3400){
    	    rangMain.sprite = rang8;
    	    PlayerPrefs.SetInt("Rang_"+7, 7);
    	}

    	if(fillAmount >= 1){
    	    RangXP();
    		StartCoroutine(RangAnim());
    		// Zeroing both stops this branch repeating and ends RangFilling's loop, whose target
    		// is now below the bar.
    		fillAmount =0f;
    		sizeFilling =0f;
    	}

 		if(isRangShow){
 			rangXP +=100;
		    RangWindowShow();
			StartCoroutine(RangFilling());
			isRangShow = false;
		}
    }

    void RangXP(){
    	PlayerPrefs.SetInt("RangXP", rangXP);
    }

    void RangWindowShow(){
    	rangWindow.DOScale(1,1).SetEase(Ease.OutBack);
    }

    void RangWindowHide(){
    	rangWindow.DOScale(0,1).SetEase(Ease.InBack);
    }

    IEnumerator RangFilling(){
		yield return new WaitForSeconds(1);

    	// Image clamps fill to 1, so a target such as 1.02 is never reached; Update's reset of
    	// sizeFilling ends the loop instead.
    	while(rangBarFilling.fillAmount <sizeFilling){
    	    rangBarFilling.fillAmount += Time.deltaTime*speedFilling;
            fillAmount = rangBarFilling.fillAmount;
            PlayerPrefs.SetFloat("Filling", rangBarFilling.fillAmount);
			yield return 0;
    	}
    }

    IEnumerator RangAnim(){
    	// Shrinks the icon away over half a second, then snaps it to triple size and eases it back
    	// to normal.
    	yield return new WaitForSeconds(0f);
    	rangMain.transform.DOScale(0,.5f);
    	yield return new WaitForSeconds(.5f);
    	rangMain.transform.DOScale(3,0f);
    	rangMain.transform.DOScale(1, .5f);
    }

    public void BtnPlay(){
    }
}
