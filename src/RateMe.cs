using UnityEngine;

public class RateMe : MonoBehaviour {
	public static bool rateMeOn;

	void OnEnable () {
		rateMeOn=true;
	}

	void OnDisable () {
		rateMeOn=false;
	}

	// LateUpdate runs after DecorationManager.Update has seen the panel open, so the back press
	// that closes the panel does not also leave the scene.
	void LateUpdate () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			gameObject.SetActive(false);
		}
	}
}
