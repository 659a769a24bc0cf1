using UnityEngine;
using System;
using System.Collections.Generic;
using TapjoyUnity;
using VelteVia;
using com.adjust.sdk;

public class Adverse : VelteVia.SingletonMonoBehaviour<Adverse> {
	[SerializeField] Adjust adjust;
	[SerializeField] MetapsAnalyticsScript metaps;
	
	private bool adjustInitialized;
	private bool metapsInitialized;
	private bool initialized;

	private Dictionary<string, Action<TJPlacement>> requestSuccessCallbacks = new Dictionary<string, Action<TJPlacement>>();
	private Dictionary<string, Action<TJPlacement, string>> requestFailureCallbacks = new Dictionary<string, Action<TJPlacement, string>>();
	private Dictionary<string, Action<TJPlacement>> videoSuccessCallbacks = new Dictionary<string, Action<TJPlacement>>();
	private Dictionary<string, Action<TJPlacement, string>> videoFailureCallbacks = new Dictionary<string, Action<TJPlacement, string>>();

	private const string FREE_PASSPORT = "FREE_PASSPORT";
	private const string DIRECT_VIDEO = "GameLimitToHeavyUser";
	private const string CONFIRM_VIDEO = "GameLimitToLightUser";
	private const string LIGHT_USER = "LightUser";
	private const string NO_STOCK_VIDEO = "NoStockVideo";

	private TJPlacement currentPlacement;

	private bool contentShow;
	private bool callbackCalled;

	private bool AdColonyIsInit = false;

	private Action v4vcSuccess;
	private Action v4vcFail;
	private bool shownVideo;

	private string returnReward = string.Empty;

	public void Revenue(string product_id, double yen){
		MetapsAnalyticsScript.TrackPurchase(product_id, yen, "JPY");
		Adjust.trackRevenue(yen * 100);
		Tapjoy.TrackPurchase(product_id, "JPY", yen);
	}

	public void SignupAlready(){
		try{
			Adjust.trackEvent(AdjustData.SignupAlready());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_LOGIN, MetapsData.CATEGORY_LOGIN_SIGNUP_ALREADY);
		}
		catch(Exception){}
	}

	public void SignupShow(){
		try{
			Adjust.trackEvent(AdjustData.SignupShow());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_LOGIN, MetapsData.CATEGORY_LOGIN_SIGNUP_SHOW);
		}
		catch(Exception){}
	}

	public void SignupComplete(){
		try{
			Adjust.trackEvent(AdjustData.SignupComplete());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_LOGIN, MetapsData.CATEGORY_LOGIN_SIGNUP_COMPLETE);
		}
		catch(Exception){}
	}

	public void LoginComplete(){
		try{
			Adjust.trackEvent(AdjustData.LoginComplete());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_LOGIN, MetapsData.CATEGORY_LOGIN_LOGIN_COMPLETE);
		}
		catch(Exception){}
	}

	public void Practice(){
		try{
			Adjust.trackEvent(AdjustData.Practice());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_GAME, MetapsData.CATEGORY_GAME_PRACTICE);
		}catch(Exception){}
	}

	public void PlayGame(){
		try{
			Adjust.trackEvent(AdjustData.PlayGame());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_GAME, MetapsData.CATEGORY_GAME_PLAY_GAME);
		}catch(Exception){}
	}

	public void ShopShow(){
		try{
			Adjust.trackEvent(AdjustData.ShopShow());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_SHOP, MetapsData.CATEGORY_SHOP_SHOP_SHOW);
		}catch(Exception){}
	}

	public void GameEnd(){
		try{
			Adjust.trackEvent(AdjustData.GameEnd());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_GAME, MetapsData.CATEGORY_GAME_GAME_END);
		}catch(Exception){}
	}

	public void GameNext(){
		try{
			Adjust.trackEvent(AdjustData.GameNext());
			MetapsAnalyticsScript.TrackEvent(MetapsData.CATEGORY_GAME, MetapsData.CATEGORY_GAME_GAME_NEXT);
		}catch(Exception){}
	}

	public void Initialize(){
		if (!initialized){
			InitializeMetaps();
			InitializeAdjust();
			InitializeTapjoy();
			initializeAdColony();
			initialized = true;
		}
	}

	public void ShowOfferWall(Action successCallback, Action failureCallback){
		try{
			Initialize();
			if (!Tapjoy.IsConnected) throw new Exception();
			this.callbackCalled = false;
			this.contentShow = true;
			this.videoSuccessCallbacks[FREE_PASSPORT] = (placement) => { 
				successCallback();
			};
			this.videoFailureCallbacks[FREE_PASSPORT] = (placement, error) => { failureCallback(); };
			this.requestFailureCallbacks[FREE_PASSPORT] = (placement, error) => { failureCallback(); };
			
			var placement = TJPlacement.CreatePlacement(FREE_PASSPORT);
			placement.RequestContent();
			currentPlacement = placement;
		}catch(Exception){failureCallback();}
	}

	public void ShowVideoForHeavyUser(Action successCallback, Action failureCallback){
		this.ShowVideo(DIRECT_VIDEO, successCallback, failureCallback);
	}

	public void ShowVideoForLightUser(Action successCallback, Action failureCallback){
		this.ShowVideo(CONFIRM_VIDEO, successCallback, failureCallback);
	}

	public void ShowDirectVideoForLightUser(Action successCallback, Action failureCallback){
		this.ShowVideo(LIGHT_USER, successCallback, failureCallback);
	}

	//動画は無いけど表示するから特別に
	public void ShowFreePassportAnnouncement(){
		this.ShowVideo(NO_STOCK_VIDEO, () => {}, () => {});
	}

	private void ShowVideo(string key, Action successCallback, Action failureCallback){
		try{
			this.callbackCalled = false;
			this.contentShow = false;

			Initialize();
			if (!Tapjoy.IsConnected) throw new Exception();
			this.videoSuccessCallbacks[key] = (placement) => {
				successCallback();
			};
			this.videoFailureCallbacks[key] = (placement, error) => {
				failureCallback();
			};
			this.requestFailureCallbacks[key] = (placement, error) => { failureCallback(); };
			var placement = TJPlacement.CreatePlacement(key);
			placement.RequestContent();
			this.currentPlacement = placement;
		}catch(Exception){failureCallback();}
	}

	private void TapjoyLog(string title, string message){
		#if Tapjoy_Debug
		MonoBehaviour.print("[Adverse Tapjoy] " + title + ":" + message);
		#endif
	}
	
	private void CallTapjoySuccessCallback(TJPlacement placement, Dictionary<string, Action<TJPlacement>> successCallbacks, Dictionary<string, Action<TJPlacement, string>> failureCallbacks) {
		if (this.callbackCalled) return;
		this.callbackCalled = true;

		var name = placement.GetName();
		if (successCallbacks.ContainsKey(name)) {
			successCallbacks[name](placement);
		}
	}

	private void CallTapjoyFailureCallback(TJPlacement placement, string error_message, Dictionary<string, Action<TJPlacement, string>> failureCallbacks) {
		if (this.callbackCalled) return;
		this.callbackCalled = true;

		var name = placement.GetName();
		this.TapjoyLog ("failure:" + name, error_message);
		failureCallbacks[name](placement, error_message);
	}

	public void InitializeTapjoy(){
		if (!Tapjoy.IsConnected) {
			Tapjoy.Connect();
		}

		Tapjoy.SetDebugEnabled(WebServerEnvironment.App.IsDebugEnvironment());

		Tapjoy.OnConnectSuccess += () => {
			SetUserid(LoginInfo.Instance.id);
		};
		Tapjoy.OnConnectFailure += () => {
			if (this.currentPlacement != null) this.CallTapjoyFailureCallback(this.currentPlacement, "connect_error", this.requestFailureCallbacks);
		};

		TJPlacement.OnContentReady += (placement) => {
			this.TapjoyLog("OnContentReady", placement.GetName());
		};

		TJPlacement.OnContentShow += (placement) => {
			this.TapjoyLog("OnContentShow", placement.GetName());
		};

		TJPlacement.OnRequestSuccess += (placement) => {
			if (placement.IsContentAvailable()) {
				this.TapjoyLog("OnRequestSuccess on", placement.GetName());
				if (placement.GetName() == LIGHT_USER) {
					Alert alert = new Alert();
					alert.Show("WatchVideo", "Watch video to the end and enjoy 1 more for free", new string[]{"WatchVideo", "Close", "Close"}, (i) => {
						if (i == 0) {
							placement.ShowContent();
							this.TapjoyLog("LightUser WatchVideo", placement.GetName());
						} else {
							SceneManager.Instance.LoadNewScene(ChessSceneID.OpeningSceneID(SceneManager.Instance));
							this.CallTapjoySuccessCallback(placement, this.requestSuccessCallbacks, this.requestFailureCallbacks);
						}
					}, "TapjoyForLightUserAlert");
					return;
				}
				placement.ShowContent();
				this.TapjoyLog("HeavyUser WatchVideo", placement.GetName());
				return;
			}
			this.TapjoyLog("OnRequestSuccess off", placement.GetName());
			this.CallTapjoyFailureCallback(placement, "success but not available", this.requestFailureCallbacks);
		};

		TJPlacement.OnRequestFailure += (placement, error) => {
			this.TapjoyLog("OnRequestFailure", placement.GetName());
			currentPlacement = placement;
			this.CallTapjoyFailureCallback(placement, "request failure.", this.requestFailureCallbacks);
		};

		Tapjoy.OnVideoError += (errorMessage) => {
			this.TapjoyLog("OnVideoError", currentPlacement.GetName());
			this.CallTapjoyFailureCallback(currentPlacement, errorMessage, this.videoFailureCallbacks);
		};

		Tapjoy.OnVideoStart += () => {
			this.TapjoyLog("OnVideoStart",currentPlacement.GetName());
			GameBGM.Instance.StopMusic();
		};

		Tapjoy.OnVideoComplete += () => {
			this.TapjoyLog("OnVideoComplete",currentPlacement.GetName());
			this.CallTapjoySuccessCallback(currentPlacement, this.videoSuccessCallbacks, this.videoFailureCallbacks);
		};

		TJPlacement.OnContentDismiss += (placement) => {
			this.TapjoyLog("OnContentDismiss", currentPlacement.GetName());
			this.CallTapjoyFailureCallback(currentPlacement, "close", this.requestFailureCallbacks);
			ChessBGM.PlayWaiting(GameBGM.Instance);
		};

	}

	public void InitializeMetaps(){
		if (!metapsInitialized){
			metaps.iosApplicationId = MetapsData.iosApplicationId();
			metaps.androidApplicationId = MetapsData.androidApplicationId();
			metaps.StartSessionImpl();
			MetapsAnalyticsScript.scriptInstance = metaps;
			MetapsAnalyticsScript.SetLogEnabled(WebServerEnvironment.App.IsDebugEnvironment());
			metapsInitialized = true;
		}
	}

	public void InitializeAdjust(){
		if (!adjustInitialized){
			Boolean debug = WebServerEnvironment.App.IsDebugEnvironment();
			Adjust.appDidLaunch(AdjustData.AppToken(), debug ? AdjustUtil.AdjustEnvironment.Sandbox : AdjustUtil.AdjustEnvironment.Production, debug ? AdjustUtil.LogLevel.Debug : AdjustUtil.LogLevel.Assert);
			adjustInitialized = true;
		}
	}

	public void initializeAdColony(){
		try{
			AdColony.OnVideoFinished += (bool adshown) => {
				if (adshown){
					AdColonyLog("OnVideoFinished", "Completed");
					ChessBGM.PlayWaiting(GameBGM.Instance);
				}else{
					AdColonyLog("OnVideoFinished", "Failed");
					this.CallAdColonyFailureCallback("aaa", v4vcSuccess, v4vcFail);
				}
			};
			
			AdColony.OnV4VCResult += (bool success, string name, int amount) => {
				if (success) {
					AdColonyLog ("OnV4VCResult", "V4VC SUCCESS: name = " + name + ", amount = " + amount);
					returnReward = name;
					this.CallAdColonySuccessCallback("aaa", v4vcSuccess, v4vcFail);
				} else {
					AdColonyLog ("OnV4VCResult", "V4VC FAILED!");
					this.CallAdColonyFailureCallback("aaa", v4vcSuccess, v4vcFail);
				}
			};
			AdColony.SetCustomID(LoginInfo.Instance.id);
			AdColony.Configure(CurrentBundleVersion.version, AdColonyData.appID(), new string[] { AdColonyData.zoneIDs[AdColonyData.FROM_SHOP], AdColonyData.zoneIDs[AdColonyData.CANCEL_PURCHASE],AdColonyData.zoneIDs[AdColonyData.SHORTAGE_OF_CHIP],AdColonyData.zoneIDs[AdColonyData.MANY_GAME],AdColonyData.zoneIDs[AdColonyData.OTHER]});
			AdColonyIsInit = true;
			AdColonyLog("Initiallize", "Complete");
		}catch(Exception ex){
			AdColonyLog ("Initiallize", ex.Message);
		}
	}

	public void ShowAdColonyVideo(Action successCallback, Action failureCallback) {
		if (!AdColonyIsInit) initializeAdColony();
		shownVideo = false;
		v4vcSuccess = successCallback;
		v4vcFail = failureCallback;
		

		foreach(string service in AdColonyData.services){
			AdColonyLog("LoadKey", service + ":" + AdColonyData.zoneIDs[service]);
			if (shownVideo) break;
			if (AdColony.IsV4VCAvailable(AdColonyData.zoneIDs[service]) ){
				AdColonyLog("ShowAdColonyVideo", "Video available");
				GameBGM.Instance.StopMusic();
				shownVideo = true;
				AdColony.ShowV4VC (false, AdColonyData.zoneIDs [service]);
				break;
			}
			AdColonyLog("ShowAdColonyVideo", "Video unavailable");
		}

		if (!shownVideo) failureCallback();
	}

	private void AdColonyLog(string title, string message){
		#if AdColony_Debug
		MonoBehaviour.print("[Adverse AdColony] " + title + ":" + message);
		#endif
	}

	private void CallAdColonySuccessCallback(string key, Action successCallback, Action failureCallback){
		AdColonyLog(key, "SuccessCallback");
		shownVideo = true;
		successCallback();
	}

	private void CallAdColonyFailureCallback(string key, Action successCallback, Action failureCallback){
		AdColonyLog(key, "FailureCallback");
		failureCallback();
	}

	public void SetYen(int yen) {

	}

	public void SetUserid(string user_id) {
		
		if (!initialized) {
			Initialize();
		}

		if (Tapjoy.IsConnected && !string.IsNullOrEmpty(user_id)) {
			Tapjoy.SetUserID(user_id);
		}
	}
}
