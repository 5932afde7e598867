/*
 * Enumerates alert kinds, with None as the zero default value.
 */
using UnityEngine;

public enum AlertType {
	None,
	Info,
	Question,
	Warning,
	Stars,
	Coin,
	Cristal,
}
