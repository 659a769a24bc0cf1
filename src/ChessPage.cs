// Opens a server page in the web page scene (ChessWebViewPlugin reads the url from the scene info).
using VelteVia;

public static class ChessPage
{
	public static void OpenTrivialURL(string url)
	{
		SceneManager.Instance.LoadNewScene(ChessSceneID.WebPage, "url", url);
	}
}
