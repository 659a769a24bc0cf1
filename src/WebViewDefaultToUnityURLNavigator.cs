// The navigator of a web view screen: the game's actions, with the page's web view at hand for answers.
using UnityEngine;

public class WebViewDefaultToUnityURLNavigator : ChessToUnityURLNavigator
{
	protected WebViewObject webViewObject;

	public WebViewDefaultToUnityURLNavigator(WebViewObject webViewObject, WebViewPlugin plugin)
	{
		this.webViewObject = webViewObject;
	}
}
