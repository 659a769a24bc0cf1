// The game scene's start: turns on the controller of the mode kept in the scene info and connects it to the screen and the board.
using UnityEngine;
using VelteVia;

public class GameModeSwitcher : MonoBehaviour
{
	// Watch also replays a finished game.
	public enum Mode
	{
		Network,
		Practice,
		Watch,
		Test
	}

	public static readonly string SceneInfoModeKey = "Mode";
	static readonly string SceneInfoGameIDKey = "game_id";

	public GameUIController uiController;
	// Each on its own object, inactive until its mode is chosen.
	public TCPGameController networkGameController;
	public PracticeGameController practiceGameController;
	public WatchGameController watchGameController;
	public TestGameController testGameController;

	public Mode mode = Mode.Practice;

	void Start()
	{
		mode = (Mode)SceneManager.Instance.GetSceneInfoData( SceneInfoModeKey, mode );
		var controllers = new GameController[] { networkGameController, practiceGameController, watchGameController, testGameController };
		for( int i = 0; i < controllers.Length; ++i ) {
			controllers[i].gameObject.SetActive( i == (int)mode );
		}
		var controller = controllers[(int)mode];
		controller.gameModeSwitcher = this;
		uiController.board.eventDelegate = controller;
		uiController.uiDelegate = controller;
	}

	// The game to watch; "0" lets the server pick one.
	public string GameID()
	{
		return SceneManager.Instance.GetStringSceneInfoData( SceneInfoGameIDKey, "0" );
	}

	public static void LoadReplay( string game_id )
	{
		var sceneManager = SceneManager.Instance;
		sceneManager.LoadNewScene( ChessSceneID.GameSceneID( sceneManager ), SceneInfoModeKey, Mode.Watch, SceneInfoGameIDKey, game_id );
	}
}
