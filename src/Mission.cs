/*
 * Holds a fixed table of ten missions, each built by Item from an id, a text key, a game mode, two
 * numbers and a 0-or-1 hasTemp1 flag.
 */
using UnityEngine;

public static class Mission {

	public	static	MissionListItem[]	MissionList = {
		Item(0, "missionScore", GameModes.Arcade, 1000, 0, 0),
		Item(1, "missionGoals", GameModes.TimeAttack, 10, 0, 1),
		Item(2, "missionTargets", GameModes.Challange, 5, 0, 1),
		Item(3, "missionRow", GameModes.NotMiss, 5, 0, 0),
		Item(4, "missionPlay", GameModes.Arcade, 3, 0, 1),
		Item(5, "missionTime", GameModes.TimeAttack, 1500, 60, 0),
		Item(6, "missionCorners", GameModes.Arcade, 5, 0, 0),
		Item(7, "missionKeeper", GameModes.NotMiss, 3, 0, 0),
		Item(8, "missionCenter", GameModes.Challange, 3, 0, 1),
		Item(9, "missionMiss", GameModes.TimeAttack, 15, 3, 0),
	};

	/// <summary>
	/// The id, text and hasTemp1 go into the nested mission, while the mode and both numbers sit on
	/// the list item itself. Id 5, for example, gets TimeAttack, 1500 and 60.
	/// </summary>
	static	MissionListItem	Item (int id, string text, GameModes mode, int number1, int number2, int hasTemp1) {
		MissionListItem	item = new MissionListItem();
		item.mission.missionID = id;
		item.mission.text = text;
		item.mission.hasTemp1 = hasTemp1;
		item.mode = mode;
		item.number1 = number1;
		item.number2 = number2;
		return item;
	}
}
