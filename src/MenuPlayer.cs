/*
 * Plays the idle clip when it starts. When kickBall is set, Update plays the kick clip and sets
 * BallKicked half a second later.
 */
using UnityEngine;

public class MenuPlayer : MonoBehaviour {

	public	bool	animState;
	public	bool	kickBall;
	public	bool	BallKicked;

	void Start () {
		AnimStart();
	}

	void Update () {

		if (kickBall)
		{
			kickBall = false;
			animation.Play("kick");
			Invoke("BallKick", 0.5f);
		}
	}

	void	BallKick () {
		BallKicked = true;
	}

	public	void	AnimStart () {

		animState = true;
		BallKicked = false;
		animation.Play("idle");
	}
}
