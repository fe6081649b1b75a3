/*
 * Runs the game's ads. Start initializes the ad plugin and registers the interstitial load
 * callbacks. It shows a bottom banner and schedules the first interstitial load 0.1 s later. The
 * two flags record how the pending load ended; Show consumes them and schedules the next load one
 * second later.
 */
using UnityEngine;

public class CADManager : MonoBehaviour {
	
	private bool isADLoaded = false;
	private bool isADFailed = false;
	
	int adCount = 0;

	GoogleMobileAdBanner banner;

	public static CADManager GetInstance()
	{
		// Returns null when no scene object has that name.
		GameObject gv = GameObject.Find("ADManager");
		
		if (gv != null)	return gv.GetComponent<CADManager>();

		else return null;
	}

	// Use this for initialization
	void Start () {
		GoogleMobileAd.Init();
		
		GoogleMobileAd.controller.addEventListener("on_interstitial_ad_loaded", LoadedAD);
		GoogleMobileAd.controller.addEventListener("on_interstitial_ad_failed_loading", LoadingFailAD);

		banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER); 
		banner.Show();

		isADLoaded = false;
		isADFailed = false;

		Invoke("Load", 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShowBanner(bool bShow)
	{
		if( bShow ) banner.Show();
		else		banner.Hide();
	}
	
	void Load()
	{
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	void LoadedAD()
	{
		isADLoaded = true;
	}
	
	void LoadingFailAD()
	{
		isADFailed = true;
	}
	
	public void ShowCount( int cnt )
	{
		adCount++;
		
		// With cnt 3, the first two calls only count, and the third calls Show and resets the
		// counter whatever Show returns.
		if( adCount >= cnt )
		{
			Show();
			adCount = 0;
		}
	}
		
	public bool Show()
	{
		// Returns false only while a load is still pending, that is, before either callback has
		// set a flag.
		if( isADFailed == false && isADLoaded == false )
			return false;

		GoogleMobileAd.ShowInterstitialAd();
		isADLoaded = false;
		isADFailed = false;
		Invoke("Load", 1);
		return true;
	}
}
