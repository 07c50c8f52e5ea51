// Plain stand-ins of the ad and cross-promotion services, which are not rebuilt: the banner
// loads at once, an interstitial only prints, and the cross-promo is off unless a test sets it.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	public static GoogleMobileAdsDemoScript _instance;
	public static bool bannerWasLoaded;
	public BannerView bannerView = new BannerView();

	void Awake()
	{
		_instance = this;
		bannerWasLoaded = true;
	}

	public void ShowInterstitial() { Debug.Log("interstitial shown"); }
}

public class BannerView
{
	public bool shown;
	public void Show() { shown = true; Debug.Log("banner shown"); }
	public void Hide() { shown = false; Debug.Log("banner hidden"); }
}

public class CrossPromo : MonoBehaviour
{
	public static CrossPromo _instance;
	public static bool presentcrossPromo;
	public SpriteRenderer promoImage;
	void Awake() { _instance = this; }
}

public class MoreApps : MonoBehaviour
{
	public static MoreApps _instance;
	public GameObject moreAppsButton;
	void Awake() { _instance = this; }
	public void HideMoreAppsButton() { moreAppsButton.SetActive(false); }
}
