/*
 * A single controller, kept across scene loads, forwards ad requests to AndroidNative and keeps
 * the banners it creates by id. Init must run first. Until then the request methods return early
 * and CreateAdBanner returns null. The private banner callbacks take the id as text, parse it,
 * look up the banner and forward the event to it. Interstitial callbacks only raise named events
 * through dispatch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AndroidAdMobController : Singletone<AndroidAdMobController>, GoogleMobileAdInterface
{
	/// <summary>
	/// Set once by Init and never cleared, so a later Init call with a different unit id is
	/// ignored.
	/// </summary>
	private bool IsInited;
	/// <summary>
	/// Stays null until Init, which is why the lookups and DestroyBanner check for null.
	/// </summary>
	private Dictionary<int, AndroidADBanner> _banners;

	void Awake() {
		DontDestroyOnLoad( gameObject );
	}

	public void Init( string ad_unit_id ) {
		if(IsInited) {
			return;
		}
		
		IsInited = true;
		_banners = new Dictionary<int, AndroidADBanner>();
		AndroidNative.InitMobileAd(  ad_unit_id ); 
	}

	public void AddKeyword (string keyword) {
		if(!IsInited) {
			return;
		}
		AndroidNative.AddKeyword( keyword );
	}
	
	public void AddTestDevice(string deviceId) {
		if(!IsInited) {
			return;
		}
		AndroidNative.AddTestDevice( deviceId );
	}
	
	public void SetGender(GoogleGenger gender) {
		if(!IsInited) {
			return;
		}
		AndroidNative.SetGender( (int) gender );
	}
	
	public GoogleMobileAdBanner CreateAdBanner( TextAnchor anchor, GADBannerSize size ) {
		if(!IsInited) {
			return null;
		}
		var banner = new AndroidADBanner(anchor, size, GADBannerIdFactory.nextId);
		// Dictionary.Add throws if the key is already present, so each id from nextId has to be
		// unused.
		_banners.Add(banner.id, banner);
		return banner;
	}
	
	public GoogleMobileAdBanner CreateAdBanner( int x, int y, GADBannerSize size ) {
		if(!IsInited) {
			return null;
		}
		var banner = new AndroidADBanner(x, y, size, GADBannerIdFactory.nextId);
		_banners.Add(banner.id, banner);
		return banner;
	}
	
	public void DestroyBanner(int id) {
		// Checks the map rather than IsInited. An unknown id, or a call before Init, does nothing,
		// and the native destroy is sent only for tracked banners.
		if(_banners != null && _banners.ContainsKey( id )) {
			_banners.Remove( id );
			AndroidNative.DestroyBanner( id );
		}
	}
	
	public void StartInterstitialAd() {
		if(!IsInited) {
			return;
		}
		AndroidNative.StartInterstitialAd ();
	}
	
	public void LoadInterstitialAd() {
		if(!IsInited) {
			return;
		}
		AndroidNative.LoadInterstitialAd ();
	}
	
	public void ShowInterstitialAd() {
		if(!IsInited) {
			return;
		}
		AndroidNative.ShowInterstitialAd ();
	}
	
	public GoogleMobileAdBanner GetBanner(int id) {
		if( _banners != null && _banners.ContainsKey( id ) ) {
			return _banners[id];
		}
		
		return null;
	}
	
	/// <summary>
	/// Builds a new list on every read, so changing the list does not affect the tracked banners.
	/// Before Init the list is empty.
	/// </summary>
	public List<GoogleMobileAdBanner> banners { 
		get {
			var list = new List<GoogleMobileAdBanner>();
			if(_banners == null) {
				return list;
			}
			
			foreach(KeyValuePair<int, AndroidADBanner> _dict in _banners) {
				list.Add( _dict.Value );
			}
			
			return list;
		}
	}
	
	
	//---------------------------------------------------------------------
	// CALLBACKS
	//---------------------------------------------------------------------
	private void OnBannerAdLoaded (string bannerID) {
		// Convert.ToInt32 throws FormatException on non-numeric text. An id with no tracked banner
		// is ignored.
		var id = Convert.ToInt32(bannerID);
		var banner = GetBanner(id) as AndroidADBanner;
		if (banner != null)
			banner.OnBannerAdLoaded();		
	}
	
	private void OnBannerAdFailedToLoad (string bannerID) {
		var id = Convert.ToInt32(bannerID);
		var banner = GetBanner(id) as AndroidADBanner;
		if (banner != null)
			banner.OnBannerAdFailedToLoad();		
	}
	
	private void OnBannerAdOpened (string bannerID) {
		var id = Convert.ToInt32(bannerID);
		var banner = GetBanner(id) as AndroidADBanner;
		if (banner != null)
			banner.OnBannerAdOpened();		
	}
	
	private void OnBannerAdClosed (string bannerID) {
		var id = Convert.ToInt32(bannerID);
		var banner = GetBanner(id) as AndroidADBanner;
		if (banner != null)
			banner.OnBannerAdClosed();		
	}
	
	private void OnBannerAdLeftApplication (string bannerID) {
		var id = Convert.ToInt32(bannerID);
		var banner = GetBanner(id) as AndroidADBanner;
		if (banner != null)
			banner.OnBannerAdLeftApplication();		
	}
	
	/// <summary>
	/// Interstitials are not tracked per id, so each callback maps to one fixed event name.
	/// </summary>
	private void OnInterstitialAdLoaded() {
		dispatch("on_interstitial_ad_loaded");
	}
	
	private void OnInterstitialAdFailedToLoad() {
		dispatch("on_interstitial_ad_failed_loading");
	}
	
	private void OnInterstitialAdOpened() {
		dispatch("on_interstitial_ad_opened");
	}
	
	private void OnInterstitialAdClosed() {
		dispatch("on_interstitial_ad_closed");
	}
	
	private void OnInterstitialAdLeftApplication() {
		dispatch("on_interstitial_ad_left_application");
	}
		
}
