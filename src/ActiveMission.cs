/*
 * Plain value struct holding a mission's ID, two numbers, mode, and integer progress and status
 * fields.
 */
using UnityEngine;

public struct ActiveMission {
	public	int			missionID;
	public	int 		number1;
	public	int			number2;
	public	GameModes	mode;
	public	int			temp1;
	public	int			temp2;
	public	int			hasTemp1;
	public	int			hasTemp2;
	public	int			hasDone;
	public	int			hasRewardGiven;
}
