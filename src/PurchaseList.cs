/*
 * Enumerates two purchase entries, with FreeCoin as the zero value.
 */
using UnityEngine;

public enum PurchaseList {
	FreeCoin,
	BuyCoin,
}
