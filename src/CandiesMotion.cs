/*
 * Lets a candy be dragged until decoration is finished. On release it snaps to the pointer and is
 * destroyed unless it lies inside one of the four cake colliders.
 */
using UnityEngine;

public class CandiesMotion : MonoBehaviour {
	/// <summary>
	/// Set on a valid press and cleared on every release, so a drag that began while blocked does
	/// nothing.
	/// </summary>
	bool canMove;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseDown()
	{
		if(!DecorationManager._instance.finishedDecoration && !CrossPromo.presentcrossPromo)
		{
			canMove=true;
			// Keeps the object's current depth from the camera so the pointer converts to a point
			// on the same plane.
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			
			transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenPos.z));
		}
	}
	
	void OnMouseDrag()
	{
		if(canMove)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			
			transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenPos.z));
		}
	}
	
	void OnMouseUp()
	{
		if(canMove)
		{
			// The first release while elements 3 and 4 are both locked hides the reposition hint
			// and unlocks element 3, which starts the wafer step.
			if(!DecorationManager._instance.allEnabled && !DecorationManager._instance.cakeElements[3].enableMe && !DecorationManager._instance.cakeElements[4].enableMe)
			{
				DecorationManager._instance.repositionTut.SetActive(false);
				DecorationManager._instance.cakeElements[3].enableMe=true;
				DecorationManager._instance.cakeElements[3].GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
				DecorationManager._instance.handTool.SetActive(true);
				DecorationManager._instance.handTool.animation.Play("wafers");
			}

			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			
			transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenPos.z));
			
			// Checks world-space bounds; a drop outside all four cake colliders removes the candy.
			if(!DecorationManager._instance.cakeCollider1.collider2D.bounds.Contains(gameObject.transform.position))
			{
				if(!DecorationManager._instance.cakeCollider2.collider2D.bounds.Contains(gameObject.transform.position))
				{
					if(!DecorationManager._instance.cakeCollider3.collider2D.bounds.Contains(gameObject.transform.position))
					{
						if(!DecorationManager._instance.cakeCollider4.collider2D.bounds.Contains(gameObject.transform.position))
						{	
							Destroy(gameObject);
						}
					}
				}
			}
			
			
		}
		canMove=false;
	}
}
