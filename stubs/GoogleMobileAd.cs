// Stand-in for the Google Mobile Ads plug-in, an ad service that is not rebuilt here: it prints a line
// for each ad that it would show, and an interstitial loads at once.
using System;
using UnityEngine;
using UnionAssets.FLE;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
	readonly string place;
	public GoogleMobileAdBanner(string place) { this.place = place; }
	public void Show() { Console.WriteLine("Ad: banner shown (" + place + ")"); }
	public void Hide() { Console.WriteLine("Ad: banner hidden"); }
}

public static class GoogleMobileAd
{
	public static readonly EventDispatcher controller = new EventDispatcher();

	public static void Init() { }

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return new GoogleMobileAdBanner(anchor + ", " + size); }

	public static void LoadInterstitialAd() { controller.dispatch("on_interstitial_ad_loaded"); }

	public static void ShowInterstitialAd() { Console.WriteLine("Ad: interstitial shown"); }
}
