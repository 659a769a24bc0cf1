/*
 * A screen that shows the page at url in a web view; the page's unity: links go to the navigator
 * that toUnityURLNavigator makes. Subclasses set url in WillStart.
 */
using UnityEngine;

public class WebViewPlugin : MonoBehaviour
{
	public string url;
	protected WebViewObject webViewObject;
	ToUnityURLNavigator navigator;

	protected virtual void WillStart()
	{
	}

	protected virtual ToUnityURLNavigator toUnityURLNavigator()
	{
		return new WebViewDefaultToUnityURLNavigator(webViewObject, this);
	}

	void Start()
	{
		WillStart();
		webViewObject = gameObject.AddComponent<WebViewObject>();
		navigator = toUnityURLNavigator();
		webViewObject.Init(link => navigator.LoadToUnityURL(link));
		webViewObject.SetVisible(true);
		webViewObject.LoadURL(url);
	}
}
