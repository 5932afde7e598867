/// <summary>
/// Enumerates game modes with None as zero default; ListModes lists Friends, Local and Global.
/// </summary>
public enum GameModes {
	None,
	Arcade,
	TimeAttack,
	NotMiss,
	Dribbling,
	Challange,
	Practice,
	MultiPlayer,
	Bonus
}
public enum ListModes {
	Friends,
	Local,
	Global
}
