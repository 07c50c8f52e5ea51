/*
 * Lets the player drag a kitchen item and drop it on the mixing pan or the oven, with shared state
 * kept on MakeCake._instance. A press starts a drag only while the item is enabled and no popup or
 * cross-promo shows. On release the item goes back to where it was picked up, and the drop point
 * picks the effect: the spoon over the pan stirs, the mould over the oven puts the flavour's cake
 * in, and an ingredient over the pan is used up.
 */
using UnityEngine;

public class ObjectMotion : MonoBehaviour {
	public bool enableMe;
	bool canMove;
	Vector3 startPos;
	/// <summary>
	/// Counts stirs and indexes m.flavours, so the spoon is disabled after the last stage.
	/// </summary>
	int mixStage;

	void OnMouseDown()
	{
		if(enableMe && !MakeCake._instance.popupOn && !CrossPromo.presentcrossPromo)
		{
			canMove=true;
			startPos=transform.position;
			FollowMouse();
		}
	}

	void OnMouseDrag()
	{
		if(canMove)
		{
			FollowMouse();
		}
	}

	void FollowMouse()
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
		// Reusing the object's own screen depth keeps its z through the conversion.
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenPos.z));
	}

	void OnMouseUp()
	{
		if(canMove)
		{
			FollowMouse();
			MakeCake m=MakeCake._instance;
			ObjectMotion[] ingredients={m.oil,m.flour,m.egg,m.bakingPowder,m.sugar,m.milk};
			bool overPan=m.mixingPan.collider2D.bounds.Contains(transform.position);
			bool overOven=m.oven.collider2D.bounds.Contains(transform.position);
			// Whatever is not taken in goes back to where it was picked up.
			transform.position=startPos;
			if(this==m.spoon && overPan)
			{
				// Each stir shows the next mixture stage of the chosen flavour and hides the one before.
				if(mixStage>0)
				{
					m.flavours[mixStage-1].mixtures[(int)m.cakeFlavor].SetActive(false);
				}
				m.flavours[mixStage].mixtures[(int)m.cakeFlavor].SetActive(true);
				mixStage++;
				if(mixStage==m.flavours.Length)
				{
					enableMe=false;
					m.CallPopup("Batter is ready, let's pour it into the mould!");
				}
			}
			else if(this==m.mouldForOven && overOven)
			{
				gameObject.SetActive(false);
				if(m.cakeFlavor==MakeCake.CakeFlavor.CHOCOLATE)
				{
					m.chocolateMouldForOven.SetActive(true);
				}
				else
				{
					m.restCakeMouldForOven.SetActive(true);
				}
				m.handTool.SetActive(false);
			}
			else if(System.Array.IndexOf(ingredients,this)>=0 && overPan)
			{
				gameObject.SetActive(false);
				foreach(ObjectMotion ingredient in ingredients)
				{
					ingredient.enableMe=true;
				}
				if(System.Array.TrueForAll(ingredients,ingredient=>!ingredient.gameObject.activeSelf))
				{
					m.CallPopup("Now mix it all with the spoon!");
				}
			}
		}
		canMove=false;
	}
}
