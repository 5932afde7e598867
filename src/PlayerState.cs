/*
 * Enumerates four player states, with Waiting as the zero default value.
 */
using UnityEngine;

public enum PlayerState {
	Waiting,
	Ready,
	Escaped,
	Ended
}
