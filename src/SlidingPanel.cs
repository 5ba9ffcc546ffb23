/*
 * Slides a UI panel in and out with a DOTween sequence and turns the optional Rotator 180 degrees
 * in step with it. If the panel holds a ScrollRect, its LangToggle items are collected, and
 * opening the panel scrolls to the toggle for the current language. Update copies the scroll
 * position into scroll_pos every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using DG.Tweening;
public class  SlidingPanel : MonoBehaviour 
{
	protected bool	sliderShown;
	protected bool	isMoving;
	
	protected	RectTransform	Slider;
	
	public	float		sliderDeuration	=	.5f;
	
	public		RectTransform	Rotator;
	private ScrollRect scroller;
	
	[Tooltip("Set y = 1 to slide up or y = -1 to slide down")]
	public Vector2 slide_direction;
	
	Sequence seq;
	
	public LangToggle[] children;
	
	public float scroll_pos;
	
	private void Update() 
	{
		if(scroller)
		scroll_pos = scroller.verticalNormalizedPosition;
	}
	
	void     Awake()
	{
		Slider=GetComponent<RectTransform>();
		scroller = GetComponentInChildren<ScrollRect>();
		if (scroller != null) 
		{
			// Passing false leaves out inactive toggles. The resulting array order sets the
			// indexes that GetScrollPos maps to positions.
			children=scroller.content.GetComponentsInChildren<LangToggle>(false);
		}
		else
		{
			Debug.Log("Scroller is null, not lang panel");
		}	
	}
	
	public virtual void     Init()
	{
		isMoving	=	sliderShown=false;

		if(Rotator!=null)
			Rotator.localRotation	=	Quaternion.identity;
		if(Slider!=null)
			Slider.localPosition=Vector3.zero;

	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
	}
	public void ShowMenu()
	{
		// A running sequence is killed without completing, so the new tween starts from the
		// current pose toward the newly toggled target.
		if(seq!=null && isMoving)
		{
			seq.Kill(false);
		}
		
		sliderShown	=	!sliderShown;
		
		ArrangeUp();
		
		isMoving	=	true;
		
		seq=DOTween.Sequence();
		
		if(Rotator)
		seq.Join(Rotator.DOLocalRotate(sliderShown?new Vector3(0,0,180):Vector3.zero,sliderDeuration));
		if(Slider)
		seq.Join(Slider.DOLocalMove(new Vector2(sliderShown? Slider.rect.width * slide_direction.x:0,sliderShown? Slider.rect.height*slide_direction.y:0),sliderDeuration).SetEase(Ease.OutBack));
		
		seq.AppendCallback(()=>{isMoving	=	false;});
		
	}
	private float GetScrollPos(int active_item)
	{
		float _res;
		
		// The first item maps to the top (1) and the last to the bottom (0). Others map to 1 -
		// i/n, so with 5 children index 2 gives 0.6.
		if(active_item == 0) _res = 1f;
		else if(active_item ==	children.Length -1) _res = 0f;
		else _res = 1f - (float)active_item/children.Length;
		
		return _res;
	}
	IEnumerator ScrollToActive(float pos)
	{
		// The position is applied at the end of the frame rather than during the ShowMenu call.
		yield return new WaitForEndOfFrame();
		scroller.verticalNormalizedPosition = pos;
	}
	
	private void ArrangeUp() 
	{
		if (sliderShown && scroller != null && children != null && children.Length>0) 
		{
			Languages.Language lg=Languages.GetLanguage();
			int _active = -1;
			for (int i=0;i<children.Length;i++) 
			{
				if (children[i].lang == lg)
				{
					_active = i;
					break;
				}
			}
			// If no toggle matches the current language, the scroll position is left unchanged.
			if(_active>=0)
			{
				StartCoroutine(ScrollToActive(GetScrollPos(_active)));
			}
		}
		
	}
}
