/*
 * Enumerates menu pages, with None as the zero default value.
 */
using UnityEngine;

public enum MenuPages {
	None,
	Home,
	GameModes,
	MultiPlayer,
	Searching,
	Achievement,
	Store,
	TopList,
	Setting,
	Replays,
	Loading
}
