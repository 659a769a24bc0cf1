// The navigator of a web view screen: the game's actions, with the page's web view at hand for answers. A name to choose
// again, a linked SNS account and the store's products go to the page's script; a failure's message to Alert.
using UnityEngine;

public class WebViewDefaultToUnityURLNavigator : ChessToUnityURLNavigator
{
	protected WebViewObject webViewObject;

	public WebViewDefaultToUnityURLNavigator(WebViewObject webViewObject, WebViewPlugin plugin)
	{
		this.webViewObject = webViewObject;
	}

	protected override void ReinputNameInSignUp(bool sns, string[] suggested_names)
	{
		webViewObject.EvaluateJS("reinput_name(" + System.Text.Json.JsonSerializer.Serialize(new { sns, suggested_names }) + ")");
	}

	protected override void CompleteSNSUserInfo(SNSPlugin plugin, bool success, string message)
	{
		if (success) {
			webViewObject.EvaluateJS("sns_user_info_success()");
		} else {
			Alert(message);
		}
	}

	// The page's product_info names its function for the products in callback_url.
	protected override void CompleteGetProductData(string callback_url, string productsJson)
	{
		if (productsJson == "error") {
			Alert(productsJson);
		} else {
			webViewObject.EvaluateJS(callback_url + "(" + productsJson + ")");
		}
	}
}
