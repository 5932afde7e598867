/*
 * Enumerates message box layouts, with None as the zero default.
 */
using UnityEngine;

public enum MessageBoxType {
	None,
	OkCancel,
	YesNo,
	OnlyOk,
	Buy,
	OnlyCancel,
	Wait,
}
