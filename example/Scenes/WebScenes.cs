// Scenes 3 (signup), 4 (mypage) and 9 (webpage): a web view screen (ChessWebViewPlugin) on a server page.
using UnityEngine;

public static partial class Scenes
{
	static ChessWebViewPlugin WebView()
	{
		return new GameObject("WebView").AddComponent<ChessWebViewPlugin>();
	}

	// ChessWebViewPlugin picks the sign-up page, or My Page of the scene info's user_id (else of the player).
	static void BuildSignup()
	{
		WebView();
	}

	static void BuildMypage()
	{
		WebView();
	}

	// ChessPage.OpenTrivialURL puts the page into the scene info ("url"), which ChessWebViewPlugin reads.
	static void BuildWebpage()
	{
		WebView();
	}
}
