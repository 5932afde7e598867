/*
 * Drives a horizontal label carousel: each index names a child of Container by its number, and the
 * container sits at x = index * -100. SetIndex jumps without animation, while Left and Right start
 * a coroutine that restyles the old and new labels, tweens the container for 0.15 seconds and
 * ignores further moves until it ends. At either end the container first snaps to the opposite
 * slot, so the index stays within 2 to size+2 once it starts there.
 */
using UnityEngine;
using System.Collections;

public class PracticeGUI : MonoBehaviour {

	public	int	index;
	public	int	size;
	
	public	Color	grey;
	public	Color	yellow;
	public	int		minFontSize = 40;
	public	int		maxFontSize = 65;
	
	Transform	container;
	
	bool	animating;
	
	void Awake () {
		container = transform.Find("Container");
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	public	void	SetIndex (int i) {
	
		ResetFont(index, false);
		index = i;
		ActivateFont(index, false);
		
		// Labels are 100 units apart, so index 3 puts the container at x = -300; y stays at -3.
		container.localPosition = new Vector3(index * -100.0f, -3.0f, 0.0f);
	}
	
	public	void	Left () {
	
		StartCoroutine(ChangeIndex(false));
	}
	
	public	void	Right () {
	
		StartCoroutine(ChangeIndex(true));
	}
	
	IEnumerator 	ChangeIndex (bool increase) {
	
		// Presses during the 0.15 second tween are dropped, not queued, because animating stays
		// true until the wait ends.
		if (animating)
			yield break;
		
		animating = true;
		
		if (increase)
		{
			// Forward wrap: at slot size+2 the container snaps to slot 2 with no tween, then the
			// normal step moves it to 3; with size 5 that is 7, then 2, then 3.
			if (index == (size+2))
			{
				container.localPosition = new Vector3(-200.0f, -3.0f, 0.0f);
				ResetFont(size+2, false);
				ActivateFont(2, false);
				index = 2;
			}
			
			yield return new WaitForEndOfFrame();
			
			ResetFont(index, true);
			index++;
			ActivateFont(index, true);
	
			TweenPosition.Begin (container.gameObject, 0.15f, new Vector3(index * -100.0f, -3.0f, 0.0f)).method = UITweener.Method.EaseOut;
			
			yield return new WaitForSeconds(0.15f);
		}
		else
		{
			// Backward wrap mirrors the forward one: from slot 2 it snaps to size+2, then steps
			// back to size+1.
			if (index == 2)
			{
				container.localPosition = new Vector3((size+2) * -100.0f, -3.0f, 0.0f);
				ResetFont(2, false);
				ActivateFont(size+2, false);
				index = size+2;
			}
			
			yield return new WaitForEndOfFrame();
			
			ResetFont(index, true);
			index--;
			ActivateFont(index, true);
			
			TweenPosition.Begin (container.gameObject, 0.15f, new Vector3(index * -100.0f, -3.0f, 0.0f)).method = UITweener.Method.EaseOut;
			
			yield return new WaitForSeconds(0.15f);
		}
		
		animating = false;
	}
	
	void ResetFont (int labelIndex, bool animate) {
	
		if (animate)
		{
			container.Find(labelIndex.ToString()).GetComponent<UILabel>().fontSize = minFontSize;
			
			TweenColor.Begin (container.Find(labelIndex.ToString()).gameObject, 0.15f, grey);
		}
		else
		{
			container.Find(labelIndex.ToString()).GetComponent<UILabel>().fontSize = minFontSize;
			container.Find(labelIndex.ToString()).GetComponent<UILabel>().color = grey;
		}
	}
	
	void ActivateFont (int labelIndex, bool animate) {
		
		if (animate)
		{
			container.Find(labelIndex.ToString()).GetComponent<UILabel>().fontSize = maxFontSize;
			
			TweenColor.Begin (container.Find(labelIndex.ToString()).gameObject, 0.15f, yellow);
		}
		else
		{
			container.Find(labelIndex.ToString()).GetComponent<UILabel>().fontSize = maxFontSize;
			container.Find(labelIndex.ToString()).GetComponent<UILabel>().color = yellow;
		}
	}
	
}
