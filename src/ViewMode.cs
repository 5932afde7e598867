/*
 * Enumerates two view values, In and Out, with In as zero.
 */
using UnityEngine;

public enum ViewMode {
	In,
	Out
}
