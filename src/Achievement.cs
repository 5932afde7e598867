/*
 * An empty component the menu scene attaches as its achievementScript.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {
}
