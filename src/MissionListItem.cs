/*
 * Pairs a CoreMission with a game mode and two integer values.
 */
using UnityEngine;

public struct MissionListItem {
	
	public	CoreMission	mission;
	public	GameModes	mode;
	
	public	int	number1;
	public	int	number2;
}
