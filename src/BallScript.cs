using UnityEngine;

/// <summary>
/// On the object named "Ball": what the shot hit on its way, read by GoalTarget when the ball enters the goal.
/// </summary>
public class BallScript : MonoBehaviour {

	public bool goalPost;
	public bool hitWall;
}
