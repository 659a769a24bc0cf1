// Scenes 3 (signup), 4 (mypage) and 9 (webpage): a web view screen (ChessWebViewPlugin) on a server page.
using UnityEngine;
using WebServerEnvironment;

public static partial class Scenes
{
	static ChessWebViewPlugin WebView()
	{
		return new GameObject("WebView").AddComponent<ChessWebViewPlugin>();
	}

	static void BuildSignup()
	{
		WebView().url = Page.Signup();
	}

	// My Page of the user_id in the scene info where the code passes one, else of the player.
	static void BuildMypage()
	{
		var userId = SceneManager.Instance.GetSceneInfoData("user_id", null);
		WebView().url = userId == null ? Page.MyPage()
			: Host.MakeSecurePath("mypage?session_id={0}&user_id={1}", new[] { LoginInfo.Instance.session, userId.ToString() });
	}

	// ChessPage.OpenTrivialURL puts the page into the scene info ("url"), which ChessWebViewPlugin reads.
	static void BuildWebpage()
	{
		WebView();
	}
}
