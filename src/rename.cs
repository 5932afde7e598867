/*
 * Every frame renames each child tagged Cups to Cup plus its index offset by start.
 */
using UnityEngine;

public class rename : MonoBehaviour {

	public int start=15;
	void Update () {
		for (int i=0;i<transform.childCount;i++)
		{
			GameObject cgo=transform.GetChild(i).gameObject;
			if (cgo.CompareTag("Cups"))
				cgo.name="Cup"+(i+start);
		}	
	}
}
