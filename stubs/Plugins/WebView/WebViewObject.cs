// Stand-in for unity-webview's WebViewObject: a plain browser that loads a URL over HTTP and keeps its text, hands the host's navigations to the code's callback and records EvaluateJS for the host.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	static readonly HttpClient http = new HttpClient();
	public static readonly List<WebViewObject> instances = new List<WebViewObject>();

	public static WebViewObject Current { get { return instances.FindLast(w => w != null); } }

	Action<string> callback, onError, onLoaded;
	public string Url { get; private set; }
	public string Text { get; private set; }
	public readonly List<string> EvaluatedJS = new List<string>();
	public bool Visible { get; private set; }

	void Awake() {
		instances.Add(this);
	}

	void OnDestroy() {
		instances.Remove(this);
	}

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false) {
		callback = cb;
		onError = err;
		onLoaded = ld;
	}

	public void LoadURL(string url) {
		Url = url;
		Text = null;
		http.GetStringAsync(url).ContinueWith(load => EngineHost.RunOnMainThread(() => {
			if (url != Url) return;
			if (load.IsFaulted) {
				Text = load.Exception.GetBaseException().Message;
				if (onError != null) onError(Text);
			} else {
				Text = load.Result;
				if (onLoaded != null) onLoaded(url);
			}
		}));
	}

	public void EvaluateJS(string js) {
		EvaluatedJS.Add(js);
	}

	public void SetVisible(bool visible) {
		Visible = visible;
	}

	// For the host: a link followed in the page. An http(s) link loads; any other (e.g. unity:...) goes whole to Init's callback.
	public void Navigate(string url) {
		EngineHost.RunOnMainThread(() => {
			if (url.StartsWith("http://") || url.StartsWith("https://")) LoadURL(url);
			else if (callback != null) callback(url);
		});
	}
}
