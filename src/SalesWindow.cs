/*
 * Plays open and close popup animations and tracks the state in isWindowOpen. ShowSaleBall also
 * drains a bar sprite from full to empty, one step per frame, and schedules CloseSaleBall just
 * after 60 seconds; an early close cancels that schedule.
 */
using UnityEngine;
using System.Collections;

public class SalesWindow : MonoBehaviour {

	public	bool	isWindowOpen;
	
	void Start () {
	}
	
	void Update () {
	
	}
	
	public	void	BtnCloseTicket () {
		
		isWindowOpen = false;
		animation.Play("popup_close");
	}
	
	public	void	BtnOpenTicket () {
	
		isWindowOpen = true;
		animation.Play("popup_open");
	}

	public	void	ShowSaleBall () {
	
		isWindowOpen = true;
		animation.Play("popup_open");
		
		StartCoroutine(FillTheBar(transform.Find("Popup/bar").GetComponent<UISprite>(), 1.0f, 0.0f, 60));
		
		Invoke("CloseSaleBall", 60.1f);
	}
	
	public	void	CloseSaleBall () {
	
		CancelInvoke("CloseSaleBall");
		
		isWindowOpen = false;
		animation.Play("popup_close");
	}
	
	public	IEnumerator FillTheBar (UISprite bar, float from, float to, float time) {
		
		// Takes 60 steps per second of time, one per frame, so 60 gives 3600 steps and duration
		// follows frame rate.
		int		step = (int) (60.0f * time);
		
		bar.fillAmount = from;
		
		float	inc = (to - from) / step;
		
		for (int i=0; i<step; i++)
		{
			bar.fillAmount += inc;
			yield return new WaitForEndOfFrame();
		}
		
		if (to == 1.0f)
		{
			yield return new WaitForEndOfFrame();
			bar.fillAmount = 0.0f;
		}
	}
	
}
