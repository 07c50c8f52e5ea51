/*
 * Runs the cake-decorating scene, from choosing icing to eating the cake. A timed tutorial popup
 * gates the first step. After that, UI button handlers move through a chain of cakeElements flags
 * (enableMe, then iAmDone), and each choice flies a sprite from the pointer to its place on the
 * cake with scale and position tweens. The chosen icing indices are kept in fields and applied to
 * the cake sprites when OnFinishPlacingBigIcing or OnFinishPlacingSmallIcing is invoked.
 * CompletedDecoration switches to the eating view, then shows a second popup and an interstitial
 * ad after short delays. Dismissing that popup reveals the next, rate and like buttons, and
 * CompletedEating returns to level 0.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

public class DecorationManager : MonoBehaviour {
	/// <summary>
	/// Counts dismissed popups; only the first dismissal, when the count is still 0, enables
	/// cakeElements[0].
	/// </summary>
	int popUpTime;
	/// <summary>
	/// Zero-based index into fullIcingImages, parsed in BigIcing and read back when the icing
	/// lands.
	/// </summary>
	int bigIcingValue;
	/// <summary>
	/// Zero-based index into halfIcingImages, set by HalfIcing and read by
	/// OnFinishPlacingSmallIcing.
	/// </summary>
	int smallIcingValue;
	public GameObject handTool;
	public GameObject fullCake;
	public GameObject allElements;
	public GameObject nextBtn;
	public GameObject nextBtnToComplete;
	public GameObject rateBtn;
	public GameObject fbLikeBtn;
	public GameObject ratePanel;
	public TweenScale ratePanelTween;
	public GameObject scrollTut;
	public GameObject repositionTut;
	public GameObject scrollTutBg;
	public TweenPosition tutorialPopup;
	public UILabel tutorialLabel;
	public GameObject bottomHolder;
	public GameObject[] scrollHolders;
	public GameObject candleHolder;
	public CakeDecorationElements[] cakeElements;
	public Sprite[] halfIcingImages;
	public Sprite[] fullIcingImages;
	public Sprite[] candiesImages;
	public Sprite[] candlesImages;
	public Sprite wafers;
	public SpriteRenderer bigIcingOfCake;
	public SpriteRenderer halfIcingOfCake;
	public SpriteRenderer candiesSprite;
	public bool allEnabled;
	public static DecorationManager _instance;
	public Vector3 halfIcingFinalPos = new Vector3(0.06f,0.22f,0);
	public Vector3 fullIcingFinalPos = new Vector3(-0.1f,-0.03f,0);
	public GameObject candiesPrefab;
	public BoxCollider2D cakeCollider1;
	public BoxCollider2D cakeCollider2;
	public BoxCollider2D cakeCollider3;
	public BoxCollider2D cakeCollider4;
	public SpriteRenderer moveBigIcing;
	public SpriteRenderer moveHalfIcing;
	public ParticleSystem starParticle;
	public ParticleSystem decorationParticle;
	public GameObject eatCake;
	public GameObject openMouth;
	public GameObject closeMouth;
	public bool finishedDecoration;
	public AudioSource decorationCompleteAudio;
	/// <summary>
	/// True from CallPopup until RemovePopup; while set, CompletedDecoration and CompletedEating do
	/// nothing.
	/// </summary>
	public bool popupOn;

	void Start () {
		// Static, so other scripts can reach this scene's instance once Start has run.
		_instance = this;
		scrollTut.GetComponent<TextMesh>().text = "Scroll to move!";
		scrollTutBg.GetComponent<TextMesh>().text = "Scroll to move!";
		if(GoogleMobileAdsDemoScript.bannerWasLoaded){
			GoogleMobileAdsDemoScript._instance.bannerView.Show();
		}

		if(MoreApps._instance!=null && CrossPromo._instance != null){
			MoreApps._instance.HideMoreAppsButton ();
			CrossPromo._instance.promoImage.gameObject.SetActive (false);
		}
		ChangeSoundIcon();
		// Until this popup is removed three seconds later, cakeElements[0] is not enabled, so
		// BigIcing ignores presses.
		CallPopup("Select the icing for your cake!");
	}

	void ChangeSoundIcon(){
		// A "Sound" preference of 0 mutes all audio; any other value, or a missing key, gives full
		// volume.
		if(PlayerPrefs.GetInt("Sound")==0){
			AudioListener.volume = 0;
		}
		else{
			AudioListener.volume = 1;
		}
		Camera.main.audio.Play();
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) // if back key is pressed
		{
			// The back key is ignored while the cross-promo or rate overlay is showing.
			if (!CrossPromo.presentcrossPromo && !RateMe.rateMeOn)
			{
				Application.LoadLevel(0); // go to first level
			}
		}
	}

	public void BigIcing(){
		// Presses are ignored while the hand hint is active, so the user must finish the hinted
		// step first.
		if(cakeElements[0].enableMe && !handTool.activeInHierarchy && !CrossPromo.presentcrossPromo){
			// When allEnabled is false, the press also advances the step chain; when it is true,
			// only the sprite animation runs.
			if(!allEnabled){
				scrollTut.SetActive (false);
				cakeElements[0].iAmDone = true;
				cakeElements[1].enableMe = true;
				cakeElements[1].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
				// Levels below 3 go on to the half icing step; later levels skip straight to
				// cakeElements[2] and the heart-candy hint.
				if(Application.loadedLevel<3){
					if(!cakeElements[1].iAmDone){
						handTool.SetActive(true);
						handTool.animation.Play("halfIcing");
					}
				}
				else{
					cakeElements[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
					cakeElements[2].enableMe = true;
					if(!cakeElements[2].iAmDone){
						handTool.SetActive(true);
						handTool.animation.Play("candiesHeart");
					}
				}
				scrollTut.SetActive(false);
				bottomHolder.SetActive(false);
			}
			// The pressed button's name is a one-based number, for example "3" gives index 2; a
			// name that is not a number throws FormatException.
			bigIcingValue = int.Parse(UIEventTrigger.current.name)-1;
			moveBigIcing.sprite = fullIcingImages[bigIcingValue];
			Vector3 thisPos = Camera.main.WorldToScreenPoint(moveBigIcing.transform.position);
			// Keeps the sprite's screen depth but moves it under the pointer, so the tween starts
			// where the user tapped.
			moveBigIcing.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, thisPos.z));
			TweenPosition.Begin(moveBigIcing.gameObject, 0.5f, fullIcingFinalPos);
			// Starts at a tenth of full size and grows to full size over the same 0.5 seconds as
			// the move.
			moveBigIcing.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			TweenScale.Begin(moveBigIcing.gameObject, 0.5f, Vector3.one);
		}
	}

	public void OnFinishPlacingBigIcing(){
		// Depends on BigIcing having set bigIcingValue for the same selection.
		bigIcingOfCake.sprite = fullIcingImages[bigIcingValue];
		starParticle.Play();
		bigIcingOfCake.audio.Play();
	}

	public void HalfIcing(){
		if(cakeElements[1].enableMe && !handTool.activeInHierarchy && !CrossPromo.presentcrossPromo){
			if(!allEnabled){
				scrollTut.SetActive (false);
				cakeElements[1].iAmDone = true;
				cakeElements[2].enableMe = true;
				cakeElements[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
				if(!cakeElements[2].iAmDone){
					handTool.SetActive(true);
					handTool.animation.Play("candies");
				}
				bottomHolder.SetActive(false);
			}
			smallIcingValue = int.Parse(UIEventTrigger.current.name)-1;
			moveHalfIcing.sprite = halfIcingImages[smallIcingValue];
			Vector3 thisPos = Camera.main.WorldToScreenPoint(moveHalfIcing.transform.position);
			moveHalfIcing.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, thisPos.z));
			TweenPosition.Begin(moveHalfIcing.gameObject, 0.5f, halfIcingFinalPos);
			moveHalfIcing.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			TweenScale.Begin(moveHalfIcing.gameObject, 0.5f, Vector3.one);
		}
	}

	public void OnFinishPlacingSmallIcing(){
		halfIcingOfCake.sprite = halfIcingImages[smallIcingValue];
		starParticle.Play();
		halfIcingOfCake.audio.Play();
	}

	public void CandiesSelect(){
		if(cakeElements[2].enableMe && !handTool.activeInHierarchy && !CrossPromo.presentcrossPromo){
			if(!allEnabled){
				bottomHolder.SetActive(false);
				scrollTut.SetActive (false);
				// Marks both elements 1 and 2 done, so choosing candies also completes the half
				// icing step.
				cakeElements[1].iAmDone = true;
				cakeElements[2].iAmDone = true;
				// The reposition tutorial and hint appear only while cakeElements[3] is not
				// enabled.
				if(!cakeElements[3].enableMe){
					repositionTut.SetActive(true);
					handTool.SetActive(true);
					handTool.animation.Play("repositionDecoration");
				}
			}
			string[] rowAndColumn = UIEventTrigger.current.name.Split('-');
			int candyRow = int.Parse (rowAndColumn[0]);
			int candyColumn = int.Parse (rowAndColumn[1]);
			// Buttons are named "row-column" on a grid four columns wide; for example "2-3" gives
			// (2-1)*4+(3-1)=6.
			int candyIndex = (candyRow-1)*4 + (candyColumn-1);
			GameObject getCandy = (GameObject)Instantiate(candiesPrefab);
			// The tween target is candiesSprite's localPosition, so each copy is placed under the
			// same parent to make that position mean the same spot.
			getCandy.transform.parent = candiesSprite.transform.parent;
			getCandy.GetComponent<SpriteRenderer>().sprite = candiesImages[candyIndex];
			Vector3 thisPos = Camera.main.WorldToScreenPoint(candiesSprite.transform.position);
			getCandy.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, thisPos.z));
			TweenPosition.Begin(getCandy, 0.5f, candiesSprite.transform.localPosition);
			// Plays the arrival sound when this copy's move ends.
			getCandy.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(DecorationReached));
			getCandy.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			TweenScale.Begin(getCandy, 0.5f, Vector3.one);
		}
	}

	/// <summary>
	/// UITweener.current is the tweener whose finish callback is running, so the sound comes from
	/// the candy that just arrived.
	/// </summary>
	void DecorationReached(){
		UITweener.current.audio.Play();
	}

	public void AddWafers(){
		// Has no enable or hint check; it marks cakeElements[3] done and adds a wafer that settles
		// at 0.7 scale.
		cakeElements[3].iAmDone = true;
		GameObject getCandy = (GameObject)Instantiate(candiesPrefab);
		getCandy.transform.parent = candiesSprite.transform.parent;
		getCandy.GetComponent<SpriteRenderer>().sprite = wafers;
		Vector3 thisPos = Camera.main.WorldToScreenPoint(candiesSprite.transform.position);
		getCandy.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, thisPos.z));
		TweenPosition.Begin(getCandy, 0.5f, candiesSprite.transform.localPosition);
		getCandy.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(DecorationReached));
		getCandy.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		TweenScale.Begin(getCandy, 0.5f, new Vector3(0.7f, 0.7f, 1f));
	}

	public void AddCandle(int candleNo){
		GameObject getCandy = (GameObject)Instantiate(candiesPrefab);
		getCandy.transform.parent = candiesSprite.transform.parent;
		// candleNo is used directly as an index into candlesImages.
		getCandy.GetComponent<SpriteRenderer>().sprite = candlesImages[candleNo];
		handTool.SetActive(false);
		Vector3 thisPos = Camera.main.WorldToScreenPoint(candiesSprite.transform.position);
		getCandy.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, thisPos.z));
		TweenPosition.Begin(getCandy, 0.5f, candiesSprite.transform.localPosition);
		getCandy.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(DecorationReached));
		// Starts at 0.9 scale, so candles barely grow while moving.
		getCandy.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		TweenScale.Begin(getCandy, 0.5f, Vector3.one);
		// Placing a candle is what reveals nextBtn, which leads on to CompletedDecoration.
		nextBtn.SetActive(true);
	}

	public void CompletedDecoration(){
		if(!popupOn && !RateMe.rateMeOn){
			finishedDecoration = true;
			allElements.SetActive(false);
			candleHolder.SetActive(false);
			bottomHolder.SetActive(false);
			eatCake.SetActive(true);
			cakeCollider2.gameObject.SetActive(false);
			cakeCollider3.gameObject.SetActive(false);
			cakeCollider4.gameObject.SetActive(false);
			// Moves the cake to a fixed world position for the eating view.
			fullCake.transform.position = new Vector3(0, -3.22f, 0);
			nextBtn.SetActive(false);
			decorationParticle.Play();
			decorationCompleteAudio.Play();
			// The popup follows 0.5 seconds after this, and the interstitial ad 1 second after
			// that.
			Invoke("CallPopupAftersometime", 0.5f);
		}
	}

	public void CompletedEating(){
		if(!popupOn && !CrossPromo.presentcrossPromo && !RateMe.rateMeOn){
			decorationParticle.Play ();
			if(GoogleMobileAdsDemoScript.bannerWasLoaded){
				GoogleMobileAdsDemoScript._instance.bannerView.Hide();
			}
			// The 1 second delay gives the particles time to play before level 0 loads.
			Invoke("MainScene",1);
		}
		
	}

	void MainScene(){
		Application.LoadLevel(0);
	}

	void CallPopupAftersometime(){
		Invoke ("ShowAd", 1);
		CallPopup("Click on the cake to eat!");
	}

	void ShowAd(){
		if(GoogleMobileAdsDemoScript._instance!=null){
			Debug.Log ("show ad");
			GoogleMobileAdsDemoScript._instance.ShowInterstitial();
		}
	}

	/// <summary>
	/// A coroutine, so it must be started with StartCoroutine; it closes the mouth half a second
	/// later.
	/// </summary>
	public IEnumerator MouthBack(){
		yield return new WaitForSeconds(0.5f);
		closeMouth.SetActive(true);
		openMouth.SetActive(false);
	}

	public void RemovePopup(){
		// Cancels every pending scheduled removal, so a manual dismiss is not followed by a second
		// reverse tween.
		CancelInvoke ("RemovePopup");
		Debug.Log("popupTime = "+popUpTime);
		tutorialPopup.enabled = true;
		tutorialPopup.PlayReverse();
		if(popUpTime==0){
			cakeElements[0].enableMe = true;
		}
		// The text "eat!" marks the final popup from CallPopupAftersometime, and only that popup
		// reveals the end buttons.
		if(tutorialLabel.text.Contains("eat!")){
			nextBtnToComplete.SetActive(true);
			rateBtn.SetActive(true);
			fbLikeBtn.SetActive(true);
		}
		popupOn = false;
		// Incremented after the check, so the first dismissal still sees 0.
		popUpTime++;
		tutorialPopup.audio.Play();
	}

	public void CallPopup(string popupMessage){
		tutorialPopup.audio.Play();
		popupOn = true;
		// Each call schedules its own removal after 3 seconds; RemovePopup cancels any others
		// still pending.
		Invoke ("RemovePopup", 3f);
		tutorialLabel.text = popupMessage;
		tutorialPopup.enabled = true;
		tutorialPopup.PlayForward();
	}

	public void FbLink(){
		// The external page opens only when no overlay is active.
		if (!CrossPromo.presentcrossPromo && !RateMe.rateMeOn)
		{
			Application.OpenURL ("https://www.facebook.com/exampledeveloper?fref=ts");
		}
	}

	public void RateBtn(){
		if (!CrossPromo.presentcrossPromo && !RateMe.rateMeOn)
		{
			ratePanel.SetActive (true);
			// Resetting first makes the panel scale in from its start every time it opens.
			ratePanelTween.ResetToBeginning();
			ratePanelTween.PlayForward();
		}
	}
}
