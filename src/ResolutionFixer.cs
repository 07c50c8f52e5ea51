using UnityEngine;

public class ResolutionFixer : MonoBehaviour {
	public float xVal;
	void Start () {
		// Keeps the object's viewport y and its depth.
		Vector3 pos = Camera.main.WorldToViewportPoint(transform.position); // get z and y
		// Pins x to a viewport fraction, where 0.5 is the centre.
		transform.position = Camera.main.ViewportToWorldPoint(new Vector3(xVal, pos.y, pos.z)); // set x as a constant
	}
}
