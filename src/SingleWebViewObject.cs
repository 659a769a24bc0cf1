/*
 * Singleton that adds a WebViewObject to its own GameObject on Awake and exposes it.
 */
using UnityEngine;
using VelteVia;

public class SingleWebViewObject : SingletonMonoBehaviour<SingleWebViewObject> {

	public WebViewObject webViewObject;

	protected override void AfterAwake() {
		this.webViewObject = gameObject.AddComponent<WebViewObject>();
	}
}
