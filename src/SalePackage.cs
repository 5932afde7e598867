/*
 * Enumerates sale packages; Sales casts each value to an array index and treats None as no
 * package.
 */
using UnityEngine;

public enum SalePackage {
	None,
	StarterPack,
	CheapCoin,
	CheapTicket
}
