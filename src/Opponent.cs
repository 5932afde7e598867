/*
 * Only holds inspector-set references to a player's transform, animation and renderer, and to a
 * ball; it has no behaviour.
 */
using UnityEngine;
public class Opponent : MonoBehaviour {

	public Transform playerTransform;
	public Animation playerAnim;
	public SkinnedMeshRenderer playerRenderer;
	public BallScript ballScript;
	public Renderer ballRenderer;

}
