/*
 * Handles taps on the decoration buttons. Numbers below 3 pick which scroll panel shows, 3 adds
 * wafers, and 4 toggles the candle holder and unlocks every element. Numbers above 4 add a candle
 * by index. All state is shared through DecorationManager._instance.
 */
using UnityEngine;

public class CakeDecorationElements : MonoBehaviour {
	
	/// <summary>
	/// Chooses the branch in OnMouseDown; above 4 it maps to a candle index, so 5 calls
	/// AddCandle(0).
	/// </summary>
	public int elementNo;
	public bool enableMe;
	/// <summary>
	/// Decides on tap whether the scroll hint and hand animation are shown or hidden.
	/// </summary>
	public bool iAmDone;
	// Use this for initialization
	void Start () {
		

		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseDown()
	{
		// Taps do nothing until enableMe is set, or while the cross-promo is up.
		if(enableMe&& !CrossPromo.presentcrossPromo)
		{
			if(elementNo<3)
			{
				DecorationManager._instance.bottomHolder.SetActive(true);
				DecorationManager._instance.candleHolder.SetActive(false);
				
				// Shows only the scroll holder whose index equals elementNo and hides the rest.
				for(int i=0; i<DecorationManager._instance.scrollHolders.Length;i++)
				{
					if(i==elementNo)
					{
						DecorationManager._instance.scrollHolders[i].SetActive(true);
					}
					else 
					{
						DecorationManager._instance.scrollHolders[i].SetActive(false);
					}
				}
				
				if(!iAmDone)
				{
					DecorationManager._instance.scrollTut.SetActive(true);
					DecorationManager._instance.scrollTut.GetComponent<TextMesh>().text="Scroll to move!";
					DecorationManager._instance.scrollTutBg.GetComponent<TextMesh>().text="Scroll to move!";
					DecorationManager._instance.handTool.animation.Play("scrollElements");
				}
				else
				{
					DecorationManager._instance.scrollTut.SetActive(false);
					DecorationManager._instance.handTool.SetActive(false);
				}
			}
			else
			{
				DecorationManager._instance.bottomHolder.SetActive(false);
				if(elementNo==4)
				{
					// Tapping element 4 again turns the candle holder back off.
					if(!DecorationManager._instance.candleHolder.activeInHierarchy)
					{
						DecorationManager._instance.candleHolder.SetActive(true);
					}
					else
					{
						DecorationManager._instance.candleHolder.SetActive(false);
						
					}
					
					DecorationManager._instance.nextBtn.SetActive(true);
					DecorationManager._instance.handTool.SetActive(false);
					DecorationManager._instance.allEnabled=true;
					for(int i=0; i<DecorationManager._instance.cakeElements.Length;i++)
					{
						DecorationManager._instance.cakeElements[i].enableMe=true;
					}
				}
				else 
				{
					// Before allEnabled, any element from 3 up other than 4 adds wafers. It then
					// unlocks element 4 at full white colour, pointing the hand toward the
					// candles.
					if(!DecorationManager._instance.allEnabled)
					{
						DecorationManager._instance.AddWafers();
						
						DecorationManager._instance.handTool.SetActive(true);
						DecorationManager._instance.handTool.animation.Play("candles");
						DecorationManager._instance.cakeElements[4].GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
						DecorationManager._instance.cakeElements[4].enableMe=true;
					}
					else
					{
						if(elementNo==3)
						{
							
							DecorationManager._instance.AddWafers();
						}
						if(elementNo>4)
						{
							DecorationManager._instance.AddCandle(elementNo-5);
						}
						
					}
				}
			}
			audio.Play();

		}
	}
}
