// Stand-in for the Tapjoy SDK (TapjoyUnity) and the ad network's server: connects at once (the connection lives as long as
// the engine's objects); a placement has content, and showing it plays a video that starts and completes over the next
// frames, then the content closes. At the video's end the reward callback, the game server's https_host +
// /tapjoy/reward?snuid=USER, is called for the user that SetUserID named, as the ad network's server-to-server callback would.
using System;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;

namespace TapjoyUnity {
	public static class Tapjoy {
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoStart;
		public static event Action OnVideoComplete;

		static GameObject connection;
		static string userId;
		static readonly HttpClient http = new HttpClient();

		public static bool IsConnected { get { return connection != null; } }

		public static void Connect() {
			connection = new GameObject("Tapjoy");
			UnityEngine.Object.DontDestroyOnLoad(connection);
			EngineHost.RunOnMainThread(() => { if (OnConnectSuccess != null) OnConnectSuccess(); });
		}

		public static void SetDebugEnabled(bool enabled) { }
		public static void SetUserID(string userId) { Tapjoy.userId = userId; }
		public static void TrackPurchase(string productId, string currencyCode, double price) { }

		public static void ShowDefaultEarnedCurrencyAlert() {
			Debug.Log("Tapjoy: no currency earned");
		}

		internal static void PlayVideo(TJPlacement placement) {
			EngineHost.RunOnMainThread(() => {
				if (OnVideoStart != null) OnVideoStart();
				EngineHost.RunOnMainThread(() => {
					var host = JsonDocument.Parse(((TextAsset)Resources.Load("current_environment")).text).RootElement.GetProperty("https_host").GetString();
					try {
						http.GetAsync(host + "/tapjoy/reward?snuid=" + Uri.EscapeDataString(userId ?? "")).Wait();
					} catch (AggregateException) {
					}
					if (OnVideoComplete != null) OnVideoComplete();
					placement.Dismiss();
				});
			});
		}
	}

	public class TJPlacement {
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;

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
			Tapjoy.PlayVideo(this);
		}

		internal void Dismiss() {
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}
}
