/*
 * Enumerates ball effect values, with None as the zero default.
 */
using UnityEngine;

public enum	BallEffects {
	None,
	Trail0,
	Trail1,
	Trail2,
	Trail3,
	Trail4,
	Trail5,
	Fire,
	Stars,
	Electric,

}
