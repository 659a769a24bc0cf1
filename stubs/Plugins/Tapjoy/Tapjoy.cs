// Stand-in for the Tapjoy SDK (TapjoyUnity): connects at once; a placement has content, and showing it plays a video that starts and completes over the next frames.
using System;
using UnityEngine;

namespace TapjoyUnity {
	public static class Tapjoy {
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoStart;
		public static event Action OnVideoComplete;

		public static bool IsConnected { get; private set; }

		public static void Connect() {
			IsConnected = true;
			EngineHost.RunOnMainThread(() => { if (OnConnectSuccess != null) OnConnectSuccess(); });
		}

		public static void SetDebugEnabled(bool enabled) { }
		public static void SetUserID(string userId) { }
		public static void TrackPurchase(string productId, string currencyCode, double price) { }

		public static void ShowDefaultEarnedCurrencyAlert() {
			Debug.Log("Tapjoy: no currency earned");
		}

		internal static void PlayVideo() {
			EngineHost.RunOnMainThread(() => {
				if (OnVideoStart != null) OnVideoStart();
				EngineHost.RunOnMainThread(() => { if (OnVideoComplete != null) OnVideoComplete(); });
			});
		}
	}

	public class TJPlacement {
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;

		readonly string name;

		TJPlacement(string name) {
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string name) {
			return new TJPlacement(name);
		}

		public string GetName() {
			return name;
		}

		public bool IsContentAvailable() {
			return true;
		}

		public void RequestContent() {
			EngineHost.RunOnMainThread(() => {
				if (OnRequestSuccess != null) OnRequestSuccess(this);
				if (OnContentReady != null) OnContentReady(this);
			});
		}

		public void ShowContent() {
			if (OnContentShow != null) OnContentShow(this);
			Tapjoy.PlayVideo();
		}
	}
}
