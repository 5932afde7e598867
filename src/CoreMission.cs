/*
 * Holds a mission's ID, text and two integer fields, and enumerates GameBonus values from None.
 */
using UnityEngine;

public struct CoreMission {

	public	int		missionID;
	public	string	text;
	public	int		hasTemp1;
	public	int		hasTemp2;
}
public enum GameBonus {
	None,
	ExtraTime,
	ExtraBall,
	FactoryX2,
	FactoryX4,
	FactoryX6,
}
