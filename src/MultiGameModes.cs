/*
 * Enumerates three multiplayer mode values, with Skill as the zero default.
 */
using UnityEngine;

public enum MultiGameModes {
	Skill,
	Target,
	Dribbling
}
