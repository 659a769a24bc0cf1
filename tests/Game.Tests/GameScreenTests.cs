/*
 * Exercises game-screen parts on their own under EngineHost. It covers board effects set and
 * erased by id or by type, the result-reason label and its callback, and a mode switcher that
 * turns on one controller and wires it to the UI. It also runs two scene-level checks through the
 * command interface. The constructor resets the engine host for each test, since xUnit builds a
 * new instance per test. Marker's static counters outlive instances, so the test that reads them
 * zeroes them first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameScreenTests {
	/// <summary>
	/// Test component whose static counters record Set and Erase calls on prefab instances. Erase
	/// also destroys its own object, and in Unity that removal takes effect only after a frame
	/// runs.
	/// </summary>
	public class Marker : MonoBehaviour, IErasableEffect {
		public static int sets, erases;
		public void Set() { sets++; }
		public void Erase() { erases++; Destroy(gameObject); }
	}

	public GameScreenTests() {
		EngineHost.Reset();
	}

	[Fact]
	public void BoardEffectErasesById_AndByType() {
		Marker.sets = Marker.erases = 0;
		var effect = new GameObject("board").AddComponent<BoardEffect>();
		// Only Move and CanMove get prefabs, and only the CanMove prefab carries a Marker. Check
		// has no prefab here, and the test expects Set for it to return -1.
		effect._effectPrefabs = new GameObject[(int)BoardEffect.Type.CanMove + 1];
		effect._effectPrefabs[(int)BoardEffect.Type.CanMove] = EngineHost.Prefab("canmove", g => g.AddComponent<Marker>());
		effect._effectPrefabs[(int)BoardEffect.Type.Move] = EngineHost.Prefab("move");

		// Two CanMove effects go at different positions and one Move effect attaches to a
		// transform. The three returned ids must all differ. Marker.sets ends at 2 because only
		// the two CanMove instances count.
		int a = effect.Set(BoardEffect.Type.CanMove, new Vector3(10, 0, 0));
		int b = effect.Set(BoardEffect.Type.CanMove, new Vector3(20, 0, 0));
		int m = effect.Set(BoardEffect.Type.Move, effect.transform);
		Assert.Equal(-1, effect.Set(BoardEffect.Type.Check, Vector3.zero));
		Assert.Equal(3, new[] { a, b, m }.Distinct().Count());
		Assert.Equal(2, Marker.sets);
		Assert.Equal(3, effect.transform.childCount);

		// Erasing by id succeeds once, and a second call with the same id returns false. Erasing
		// CanMove by type with -1 removes both CanMove effects, so erases reaches 2. After that,
		// the old id a and a repeat by type both return false.
		Assert.True(effect.Erase(m));
		Assert.False(effect.Erase(m));
		Assert.True(effect.Erase(BoardEffect.Type.CanMove, -1));
		Assert.Equal(2, Marker.erases);
		Assert.False(effect.Erase(a));
		Assert.False(effect.Erase(BoardEffect.Type.CanMove, -1));
		// The step lets the deferred Destroy calls run, so the child count drops from 3 to 0.
		EngineHost.Step(0.1f);
		Assert.Equal(0, effect.transform.childCount);
	}

	[Fact]
	public void ReasonEffectCallsBack() {
		var reason = new GameObject("reason").AddComponent<ResultReasonEffect>();
		reason.reasonLabel = new GameObject("label").AddComponent<UILabel>();
		bool shown = false;
		// The label shows the win-lose type's text at once. The callback comes later, and RunUntil
		// waits for it within its bound of 2.
		reason.Show(new Chess.Game.Result(true, WinLoseType.Checkmate), () => shown = true);
		Assert.Equal("Checkmate", reason.reasonLabel.text);
		Assert.True(EngineHost.RunUntil(() => shown, 2));
	}

	/// <summary>
	/// Each controller starts on an inactive object, so the test can see which one the switcher
	/// turns on.
	/// </summary>
	static T Controller<T>() where T : GameController {
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void SwitcherTurnsOnTheModesControllerAndConnectsIt() {
		GameModeSwitcher sw = null;
		// This scene body runs on LoadLevel(90). It stores Mode.Test under the switcher's
		// scene-info key before the switcher exists, then points all four controllers back at the
		// switcher. One step later the test controller must be the only active one, and it must be
		// both the board's event delegate and the UI's delegate.
		EngineHost.RegisterScene(90, "switcher", () => {
			new GameObject("SceneManager").AddComponent<SceneManager>();
			SceneManager.Instance.SetSceneInfoData(GameModeSwitcher.SceneInfoModeKey, GameModeSwitcher.Mode.Test);
			sw = new GameObject("switcher").AddComponent<GameModeSwitcher>();
			sw.uiController = new GameObject("ui").AddComponent<GameUIController>();
			sw.uiController.board = new GameObject("board").AddComponent<Board>();
			sw.networkGameController = Controller<TCPGameController>();
			sw.practiceGameController = Controller<PracticeGameController>();
			sw.watchGameController = Controller<WatchGameController>();
			sw.testGameController = Controller<TestGameController>();
			foreach (var c in new GameController[] { sw.networkGameController, sw.practiceGameController, sw.watchGameController, sw.testGameController })
				c.gameModeSwitcher = sw;
		});
		Application.LoadLevel(90);
		EngineHost.Step(0.1f);

		var test = sw.testGameController;
		Assert.True(test.gameObject.activeSelf);
		Assert.False(sw.practiceGameController.gameObject.activeSelf || sw.networkGameController.gameObject.activeSelf || sw.watchGameController.gameObject.activeSelf);
		Assert.Same(test, sw.uiController.board.eventDelegate);
		Assert.Same(test, sw.uiController.uiDelegate);
	}

	[Fact]
	public void SettingInverseSwapsTheSidesAndKeepsIt() {
		Scenes.Start();
		EngineHost.RunFor(0.5f);
		Commands.Run("go game Mode=3");
		EngineHost.RunFor(1);
		var ui = Object.FindObjectOfType<GameUIController>();
		bool frontWhite = ui.board.isFrontWhite;
		// Setting the field directly and giving the frame time to react must flip the sides: the
		// front is no longer red, the back is red, and the board's front colour changes.
		ui.inverse = true; // as the inspector sets it
		EngineHost.RunFor(0.1f);
		Assert.True(ui.inverse);
		Assert.False(ui.FrontSideUserData.red);
		Assert.True(ui.BackSideUserData.red);
		Assert.NotEqual(frontWhite, ui.board.isFrontWhite);
	}

	[Fact]
	public void CutinPanelsButtonPlaysTheCutinForItsOpponent() {
		Scenes.Start();
		EngineHost.RunFor(0.5f);
		Commands.Run("go cutin_test");
		EngineHost.RunFor(1);
		// Requests cut-in 2 through the GUI command. The shown text must hold both the cut-in line
		// and the background numbered 2.
		Commands.Run("gui start_cutin 2");
		EngineHost.RunFor(1);
		var show = Commands.Show();
		Assert.Contains("cut-in on: vs ", show);
		Assert.Contains("background cutin_bg_2; game on", show);
	}
}
