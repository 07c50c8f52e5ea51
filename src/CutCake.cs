/*
 * On a tap, reveals a slice sprite and its linked sprites and disables their colliders so each
 * works once. On early levels it also opens the mouth.
 */
using UnityEngine;

public class CutCake : MonoBehaviour {
	public SpriteRenderer myRenderer;
	public SpriteRenderer[] toBeDeactiveatedAlong;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void OnMouseDown()
	{
		if(!DecorationManager._instance.popupOn && !CrossPromo.presentcrossPromo && !RateMe.rateMeOn)
		{
			audio.Play();
			// Stops any running MouthBack; it is restarted below only when the loaded level index
			// is under 3.
			DecorationManager._instance.StopCoroutine("MouthBack");
			myRenderer.enabled=true;
			collider2D.enabled=false;
			for(int i=0; i<toBeDeactiveatedAlong.Length;i++)
			{
				toBeDeactiveatedAlong[i].enabled=true;
				// Linked sprites without a 2D collider are only shown.
				if(toBeDeactiveatedAlong[i].collider2D)
				{
					toBeDeactiveatedAlong[i].collider2D.enabled=false;
				}
			}
			
			if(Application.loadedLevel<3)
			{
				DecorationManager._instance.closeMouth.SetActive(false);
				DecorationManager._instance.openMouth.SetActive(true);
				DecorationManager._instance.StartCoroutine("MouthBack");
			}
			
			
		}
	}
	void ReturnMouthState()
	{
		DecorationManager._instance.closeMouth.SetActive(false);
		DecorationManager._instance.openMouth.SetActive(true);

	}
}
