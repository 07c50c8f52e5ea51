/*
 * Runs the cake-making scene as a chain of timed popups: CallPopup shows a message and schedules
 * RemovePopup three seconds later, and RemovePopup picks the next step from its call count and the
 * label text. Start must run first, since it sets the static _instance that FillMould reads and
 * schedules the opening popup's removal. The batter step fills the mould, then OvenTime hands
 * control to the oven with a new popup. Finishing steps restart the oven or load the decoration
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MakeCake : MonoBehaviour {
	
	//----------------------------------------------------Variables------------------------------
	public ObjectMotion oil,flour,egg,bakingPowder,sugar,milk;
	
	public ObjectMotion spoon;
	public ObjectMotion mouldForOven;		//Mould to be placed in oven
	public GameObject chocolateMouldForOven;	//Mould to be kept into oven for chocolate cake
	public GameObject restCakeMouldForOven;	//Mould to be kept in oven for other cakes
	public GameObject mixingPan;			//PAn to mix 
	public GameObject pouringPan;			//Pan to place before mould while pouring the mixture
	public GameObject handTool;				//General hand tool to be used to give tutorial
	public GameObject mould;				//Mould for placing cake mixture
	public BoxCollider mouldColllider;		//Turn on when clicked mould
	public MyMixtures[]   flavours=new MyMixtures[6];
	public TweenPosition tutorialPopup;
	public UILabel tutorialLabel;
	public TweenScale flavorPanel;
	/// <summary>
	/// These three arrays are indexed by the CakeFlavor value, so their six slots follow the enum
	/// order.
	/// </summary>
	public SpriteRenderer[] mixtureInPouringPan=new SpriteRenderer[6];
	public SpriteRenderer[] pouringSprite=new SpriteRenderer[6];
	public SpriteRenderer[] mixtureInMould=new SpriteRenderer[6];
	public CakeFlavor cakeFlavor;
	public GameObject oven;
	public GameObject screen1Change;
	public GameObject screen2Change;
	public GameObject screen3Change;
	public ParticleSystem decorationParticle;
//--------------------------------------------------Starts Here--------------------------------
//									Nothing editable here after this point
	public static MakeCake _instance;
	/// <summary>
	/// Counts RemovePopup calls; only the first one (value 0) starts the egg step.
	/// </summary>
	private int popUpTime=0;


	public bool  popupOn;	//Is a popup running right now?

	void Start ()
	{
		if(GoogleMobileAdsDemoScript.bannerWasLoaded)
		{
			GoogleMobileAdsDemoScript._instance.bannerView.Show();
		}
		_instance=this;
		Invoke ("RemovePopup",2);
		ChangeSoundIcon ();
	}
	
	void Update ()
	{
		// Escape returns to scene 0 unless the cross-promo is showing.
		if (Input.GetKeyDown(KeyCode.Escape) && !CrossPromo.presentcrossPromo)
		{
			Application.LoadLevel(0);
		}
	}
	
	
	
	
	void ChangeSoundIcon()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a player with no saved Sound setting
		// starts muted.
		if (PlayerPrefs.GetInt("Sound")==0)
		{
			AudioListener.volume=0;
		}
		else
		{
			AudioListener.volume=1;
		}
		Camera.main.audio.Play ();
	}
	
	//Flavors
	public enum CakeFlavor{APPLE,PISTA,CHERRY,STRAWBERRY,CHOCOLATE,PEACH};
	public void RemoveFlavorPanel()
	{
		flavorPanel.PlayReverse();
	}
	//--------------------------------------Tutorial------------------------------------------
	
	public void RemovePopup()
	{
		// RemovePopup is public and may also be called directly, so the pending timed call is
		// cancelled to keep one popup from advancing the count twice.
		CancelInvoke ("RemovePopup");
		tutorialPopup.enabled=true;
		tutorialPopup.PlayReverse ();
		tutorialPopup.audio.Play ();
		// After the first popup, the branch is chosen by words in the last message set by
		// CallPopup; a message matching none of them only hides the popup.
		if (popUpTime==0)
		{
			//Play animation for Bowl, where to place eggs
			handTool.animation.Play("tutorialHandEgg");
			egg.enableMe=true;
		}
		else if (tutorialLabel.text.Contains ("spoon"))
		{
			handTool.SetActive (true);
			spoon.gameObject.SetActive(true);
			handTool.animation.Play("tutorial_spoon");
			spoon.enableMe=true;
		}
		else if (tutorialLabel.text.Contains ("Batter"))
		{
			spoon.gameObject.SetActive(false);
			StartCoroutine (FillMould());
		}
		else if (tutorialLabel.text.Contains ("burnt"))
		{
			StartCoroutine (BakeAgain());
		}
		else if (tutorialLabel.text.Contains ("decorate"))
		{
			StartCoroutine (LetsGoToDecorate());
		}
		popupOn=false;
		popUpTime++;
	}
	
	public void CallPopup(string popupMessage)
	{
		tutorialPopup.audio.Play ();
		popupOn=true;
		// The invoke fires after the label is set below, so RemovePopup reads this message.
		Invoke ("RemovePopup",3);
		tutorialLabel.text=popupMessage;
		tutorialPopup.enabled=true;
		tutorialPopup.PlayForward ();
	}


	IEnumerator BakeAgain()
	{
		yield return new WaitForSeconds(1);
		screen1Change.SetActive(true);
		oven.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		oven.SetActive(true);
	}
	
	IEnumerator LetsGoToDecorate()
	{
		yield return new WaitForSeconds(0.2f);
	decorationParticle.Play ();
		yield return new WaitForSeconds(1);
		// Each making scene (1, 3, 5) moves to the scene after it; any other scene loads nothing.
		if (Application.loadedLevel==1)
		{
			Application.LoadLevel (2);
		}
		else if (Application.loadedLevel==3)
		{
			Application.LoadLevel (4);
		}
		else if (Application.loadedLevel==5)
		{
			Application.LoadLevel (6);
		}
	}
	
	
	
	IEnumerator FillMould()
	{
		yield return new WaitForSeconds (1f);
		screen1Change.SetActive(true);
		mixingPan.SetActive(false);				//Deactivate mixing pan
		pouringPan.SetActive(true);				//Activate pouring pan
		mould.SetActive(true);
	//Show the chosen flavour's cake batter
		SpriteRenderer spriteToPour=pouringSprite[(int)_instance.cakeFlavor];
		Transform spriteInMould=mixtureInMould[(int)_instance.cakeFlavor].transform;
		SpriteRenderer spriteInPan=mixtureInPouringPan[(int)_instance.cakeFlavor];
		spriteInPan.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		spriteInMould.gameObject.SetActive(true);
		spriteToPour.gameObject.SetActive(true);
		//Fill Mould
		float timer=0;
		float pourSpriteTimer=0;
		// The timer grows by 0.02 per frame, not by elapsed time, so the pour takes about 200
		// frames whatever the frame rate.
		while (timer<4)
		{
			timer+=0.02f;
			pourSpriteTimer+=0.02f;
			float alphaVal=1-(timer/4);
			if (alphaVal<0)
			{
				alphaVal=0;
			}
			float panSpriteScale=alphaVal;
			// The pan sprite shrinks with alpha but stays at scale 0.05; only then does it fade,
			// e.g. timer 3.9 gives alpha 0.025 at scale 0.05.
			if (panSpriteScale<0.05f)
			{
				spriteInPan.color=new Color(spriteInPan.color.r,spriteInPan.color.g,spriteInPan.color.b,alphaVal);
				panSpriteScale=0.05f;
			}
			spriteInPan.transform.localScale=new Vector3(panSpriteScale,panSpriteScale,1);
			// The mould batter grows in step, e.g. timer 2 gives scale 0.5.
			spriteInMould.localScale=new Vector3(timer/4,timer/4,timer/4);
			yield return 0;
		}
		// Float steps can leave alpha slightly above zero, so both sprites are made fully
		// transparent here.
		spriteInPan.color=new Color(spriteInPan.color.r,spriteInPan.color.g,spriteInPan.color.b,0);
		spriteToPour.color=new Color(spriteToPour.color.r,spriteToPour.color.g,spriteToPour.color.b,0);
		decorationParticle.Play ();
	yield return new WaitForSeconds(1f);
		screen1Change.SetActive(true);
		//Further takes it to oven
		OvenTime();
	}

	void OvenTime()
	{
		handTool.SetActive(true);
		handTool.animation.Play ("ovenHand");
	//When click on mould, it goes into oven
		if(GoogleMobileAdsDemoScript.bannerWasLoaded)
		{
			GoogleMobileAdsDemoScript._instance.bannerView.Hide();
		}
		mould.SetActive(false);
		oven.SetActive(true);
		// The collider makes the mould clickable only from this step on.
		mouldColllider.enabled=true;
		mouldForOven.gameObject.SetActive(true);
		mouldForOven.enableMe=true;
		pouringPan.SetActive(false);
		CallPopup ("Put your cake in the oven and turn it on");
	}

	void IcingTime ()
	{
		oven.SetActive (false);
	}

}
