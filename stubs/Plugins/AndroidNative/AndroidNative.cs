// Stand-in for the Android Native plug-in's native calls and its AdMob types: messages and toasts go to the log; an interstitial ad reports loaded, opened and closed to AndroidAdMobController.
using UnityEngine;

public interface GoogleMobileAdInterface { }
public interface GoogleMobileAdBanner { }
public enum GADBannerSize { BANNER, SMART_BANNER, MEDIUM_RECTANGLE, FULL_BANNER, LEADERBOARD }
public enum GoogleGenger { Unknown, Male, Female }

public static class GADBannerIdFactory {
	static int id;
	public static int nextId { get { return ++id; } }
}

public class AndroidADBanner : GoogleMobileAdBanner {
	public readonly int id;

	/// <summary>
	/// Anchor and size are ignored and no banner is drawn, unlike the plug-in, which places a
	/// banner on screen.
	/// </summary>
	public AndroidADBanner(TextAnchor anchor, GADBannerSize size, int id) {
		this.id = id;
	}

	public AndroidADBanner(int x, int y, GADBannerSize size, int id) {
		this.id = id;
	}

	public void OnBannerAdLoaded() { }
	public void OnBannerAdFailedToLoad() { }
	public void OnBannerAdOpened() { }
	public void OnBannerAdClosed() { }
	public void OnBannerAdLeftApplication() { }
}

public static class AndroidNative {
	public static void showMessage(string title, string message) {
		Debug.Log(title + ": " + message);
	}

	public static void ShowToastNotification(string text, int duration) {
		Debug.Log(text);
	}

	public static void InitMobileAd(string adUnitId) { }
	public static void AddKeyword(string keyword) { }
	public static void AddTestDevice(string deviceId) { }
	public static void SetGender(int gender) { }
	public static void DestroyBanner(int id) { }

	public static void StartInterstitialAd() {
		Interstitial("OnInterstitialAdLoaded", "OnInterstitialAdOpened", "OnInterstitialAdClosed");
	}

	public static void LoadInterstitialAd() {
		Interstitial("OnInterstitialAdLoaded");
	}

	public static void ShowInterstitialAd() {
		Interstitial("OnInterstitialAdOpened", "OnInterstitialAdClosed");
	}

	static void Interstitial(params string[] callbacks) {
		EngineHost.RunOnMainThread(() => {
			var controller = GameObject.Find("AndroidAdMobController");
			if (controller != null)
				foreach (var callback in callbacks) controller.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
		});
	}
}
