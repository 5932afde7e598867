/*
 * Keeps a shadow under obj each frame: it follows obj's x and z at a fixed height posMargin.y,
 * turns with obj's yaw minus 90°, and fades as obj rises, with alpha equal to maxAlpha − y /
 * alphaFactor.
 */
using UnityEngine;

public class ObjShadow : MonoBehaviour {
	public float minSize = 0.1f;
	public float maxAlpha = 0.8f;
	public float alphaFactor = 0.8f;
	
	public Transform obj;
	private Transform _shadowTransform;
	public Renderer shadowRenderer;
	public Vector2 sizeMargin;
	public Vector3 posMargin;
	// Use this for initialization
	void Start () {
		_shadowTransform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_shadowTransform.position = new Vector3(obj.position.x + posMargin.x, posMargin.y, obj.position.z + posMargin.z);
		_shadowTransform.eulerAngles = new Vector3(0, obj.eulerAngles.y-90, 0);
		// With defaults, y 0.4 gives 0.8 − 0.5 = 0.3, and from y 0.64 up the alpha is zero or
		// below.
		shadowRenderer.material.color = new Color(shadowRenderer.material.color.r, shadowRenderer.material.color.g, shadowRenderer.material.color.b, maxAlpha - (obj.position.y/alphaFactor));
		
	}
}
