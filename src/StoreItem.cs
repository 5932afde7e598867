/*
 * Pairs a Resources texture path with an opened flag, which Setting sets to 1 or 0.
 */
using UnityEngine;

public class StoreItem {

	public	string	texture;
	public	int		opened;

	public	StoreItem (string texture, int opened) {
		this.texture = texture;
		this.opened = opened;
	}
}
