/*
 * Loads a level by name, passing the string straight to Application.LoadLevel.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {

	public void LoadLevel (string name) {
		Application.LoadLevel (name);
	}
}
