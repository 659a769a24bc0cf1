// The game's scene ids (the build order of its scenes).
namespace VelteVia
{
	public static class ChessSceneID
	{
		public const int Opening = 1;
		public const int Game = 2;
		public const int SignUp = 3;
		public const int MyPage = 4;
		public const int Shop = 6;
		public const int WebPage = 9;

		/// <summary>
		/// These methods ignore their sceneManager argument and return the fixed constant above, so
		/// every scene manager gets the same ids.
		/// </summary>
		public static int OpeningSceneID(SceneManager sceneManager) { return Opening; }
		public static int GameSceneID(SceneManager sceneManager) { return Game; }
		public static int SignUpSceneID(SceneManager sceneManager) { return SignUp; }
		public static int MyPageSceneID(SceneManager sceneManager) { return MyPage; }
		public static int ShopSceneID(SceneManager sceneManager) { return Shop; }
	}
}
