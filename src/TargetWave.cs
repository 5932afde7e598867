/*
 * Shows a hit marker: Pulse moves it to the given position, picks the goal or miss texture, and
 * restarts Animate. Animate grows it to 0.6 scale over half of animTime, waits animTime, then
 * shrinks it back to zero.
 */
using UnityEngine;
using System.Collections;

public class TargetWave: MonoBehaviour {
	Material _material;
	public Texture goalTexture;
	public Texture missTexture;
	
	// Use this for initialization
	void Start ()
	{
		_material = transform.renderer.material;
		transform.localScale = Vector3.zero;
	}

	
	public void Pulse(Vector3 pos, float animTime, bool isGoal)
	{
		transform.position = pos;
		
		if(isGoal)
		{
			_material.SetTexture(0,goalTexture);
		}else 
		{
			_material.SetTexture(0,missTexture);
		}
		// StopCoroutine with a name stops only coroutines that were started by name, so Animate is
		// also started with its name.
		StopCoroutine("Animate");
		StartCoroutine("Animate", animTime);
	}
	IEnumerator Animate(float animTime)
	{
		TweenScale.Begin(gameObject,animTime * .5f, Vector3.one* .6f).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(animTime);
		TweenScale.Begin(gameObject,animTime * .5f, Vector3.zero).method = UITweener.Method.EaseInOut;
	}


	
}
