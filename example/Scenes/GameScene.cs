// Scene 2 (game): the game screen (GameUIController with its effects), the board with its piece prefab, the four game
// controllers and the GameModeSwitcher that picks one from the scene info; `move e2e4` taps the two squares, `show`
// adds the board, its effects and the Caissa count.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Chess;

public static partial class Scenes
{
	static UIButton GameButton(GameObject parent, string name, MonoBehaviour target, params string[] methods)
	{
		// Each method becomes its own EventDelegate on target, added in the given order.
		var button = Fx.Add<UIButton>(parent, name);
		foreach (var method in methods) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	// A clip named name, ending at length, that calls function at its end or shows (or hides) the child at path.
	static void GameClip(GameObject go, string name, float length, string function, string path = null, bool show = false)
	{
		var clip = new AnimationClip { name = name };
		if (function != null) clip.AddEvent(new AnimationEvent { time = length, functionName = function });
		// The curve sets m_IsActive of the child at path to 1 when show is true, or 0 otherwise,
		// at time length.
		if (path != null) clip.SetCurve(path, typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(length, show ? 1 : 0)));
		var anim = go.GetComponent<Animation>();
		anim.AddClip(clip, name);
		// The first clip added becomes the default clip; later clips are only added to the list.
		// For example, select_promotion_forward is the default clip of SelectPromotion.
		if (anim.clip == null) anim.clip = clip;
	}

	static void BuildGame()
	{
		// The indexer overwrites "move" on every build, while ShowBoard needs the Contains guard
		// because adding to a list twice would print the board twice.
		Commands.Extra["move"] = MoveOnBoard;
		if (!Commands.Shows.Contains(ShowBoard)) Commands.Shows.Add(ShowBoard);

		var root = Fx.Root();
		var ui = Fx.Add<GameUIController>(root, "Game");
		var go = ui.gameObject;
		ui.uiRoot = root;
		ui.bg = Fx.Add<BGController>(go, "BG");
		ui.bg.normalBGEffect = new[] { Fx.Add<BGEffect>(ui.bg.gameObject, "Front"), Fx.Add<BGEffect>(ui.bg.gameObject, "Back") };

		ui.GameContainer = Fx.Child(go, "GameContainer");
		var piece = EngineHost.Prefab("Piece", g => {
			Fx.Set(g.AddComponent<Piece>(), "sprite", Fx.Add<UISprite>(g, "Sprite"));
			// UIDragDropItem makes each piece instance draggable as well as tappable.
			g.AddComponent<UIDragDropItem>();
		});
		var number = EngineHost.Prefab("Number", g => Fx.Add<UILabel>(g, "Label"));
		var board = ui.board = Fx.Child(ui.GameContainer, "Board", typeof(BoxCollider), typeof(Board)).GetComponent<Board>();
		Fx.Set(board, "Width", 752f, "Height", 752f, "piecePrefab", piece, "numberColPrefab", number, "numberRowPrefab", number,
			"pieceParent", Fx.Child(board.gameObject, "Pieces"));
		// One effect prefab per type; the passing ones go by themselves.
		var lasting = new[] { BoardEffect.Type.LastHand, BoardEffect.Type.Promotion, BoardEffect.Type.Castling, BoardEffect.Type.CaissaMove, BoardEffect.Type.CanMove };
		board.boardEffect = Fx.Add<BoardEffect>(board.gameObject, "Effects");
		// Each Type value from 0 to CanMove gets one prefab named after it, so the array is
		// indexed by the type's int value. Every type except the five lasting ones gets an
		// AutoDestroy with waitSec 1.
		board.boardEffect._effectPrefabs = Enumerable.Range(0, (int)BoardEffect.Type.CanMove + 1).Select(i => EngineHost.Prefab(((BoardEffect.Type)i).ToString(), g => {
			if (!lasting.Contains((BoardEffect.Type)i)) Fx.Set(g.AddComponent<AutoDestroy>(), "waitSec", 1f);
		})).ToArray();
		// The pieces as the board made them in the editor.
		board.ResetGamePosition();

		ui.FrontGetPieceCount = Fx.Add<PieceCountData>(go, "FrontCaptured");
		ui.BackGetPieceCount = Fx.Add<PieceCountData>(go, "BackCaptured");
		ui.FrontSideUserData = GameUser(go, "Front", ui.FrontGetPieceCount);
		// Only the front user is flagged front; the back user keeps the default.
		ui.FrontSideUserData.front = true;
		ui.BackSideUserData = GameUser(go, "Back", ui.BackGetPieceCount);

		ui.CaissaButton = GameButton(go, "Caissa", ui, "ClickCaissa");
		ui.DrawButton = GameButton(go, "Draw", ui, "ClickDraw");
		ui.ResignButton = GameButton(go, "Resign", ui, "ClickResign");
		ui.BottomNormal = Fx.Child(go, "BottomNormal");
		ui.BottomDrawOffered = Fx.Child(go, "DrawOffered", typeof(DrawOfferedEffect));
		ui.DrawAcceptButton = GameButton(ui.BottomDrawOffered, "Accept", ui, "ClickDrawOfferAccept");
		ui.DrawDeclinedButton = GameButton(ui.BottomDrawOffered, "Decline", ui, "ClickDrawOfferDeclined");

		ui.waitingEffect = Fx.Add<WaitingEffect>(go, "Waiting");
		ui.WaitingCancelButton = GameButton(ui.waitingEffect.gameObject, "Cancel", ui, "ClickWaitingCancel");
		// The waiting panel is deactivated after its Cancel button is added under it.
		ui.waitingEffect.gameObject.SetActive(false);
		ui.cutinEffect = Fx.Cutin(go);
		// The cut-in clip calls EndAnimation when it ends at 2.5 seconds.
		GameClip(ui.cutinEffect.gameObject, "cutin", 2.5f, "EndAnimation");

		var end = ui.endCutinEffect = Fx.Add<EndCutinEffect>(go, "EndCutin");
		end.reasonEffect = Fx.Add<ResultReasonEffect>(end.gameObject, "Reason");
		end.reasonEffect.reasonLabel = Fx.Add<UILabel>(end.reasonEffect.gameObject, "Label");
		end.reasonEffect.gameObject.SetActive(false);
		var result = end.resultEffect = Fx.Child(end.gameObject, "Result", typeof(Animation), typeof(ResultEffect)).GetComponent<ResultEffect>();
		result.centerTextEffect = Fx.Child(result.gameObject, "CenterText", typeof(Animation), typeof(CenterTextEffect)).GetComponent<CenterTextEffect>();
		var buttons = Fx.Child(result.gameObject, "ResultButtons");
		GameButton(buttons, "PlayAgain", ui, "ClickResultPlay");
		GameButton(buttons, "Top", ui, "ClickResultTop");
		buttons.SetActive(false);
		Fx.Set(result, "ResultButtons", buttons, "bgTexture", Fx.Add<UITexture>(result.gameObject, "BG"), "bgTextures", Fx.Textures("result_bg_"));

		var promotion = ui.selectPromotionEffect = Fx.Child(go, "SelectPromotion", typeof(Animation), typeof(SelectPromotionEffect)).GetComponent<SelectPromotionEffect>();
		var chooser = Fx.Child(promotion.gameObject, "Root");
		// The forward clip activates the Root child at 0.3 seconds, and the backward clip
		// deactivates it.
		GameClip(promotion.gameObject, "select_promotion_forward", 0.3f, null, "Root", true);
		GameClip(promotion.gameObject, "select_promotion_backward", 0.3f, null, "Root", false);
		var choices = new[] { "Queen", "Rook", "Bishop", "Knight" }.Select(type => {
			var button = GameButton(chooser, type, ui, "ClickPromotion" + type);
			button.onClick.Add(new EventDelegate(promotion, "Invisible"));
			button.gameObject.AddComponent<BoxCollider>();
			// Each choice first calls ClickPromotion plus its type, then promotion.Invisible. Its
			// sprite name is "w_koma0" followed by the int value of that Chess.Piece.Type.
			button.gameObject.AddComponent<UISprite>().spriteName = "w_koma0" + (int)Enum.Parse<Chess.Piece.Type>(type);
			button.tweenTarget = button.gameObject;
			return button;
		}).ToArray();
		// The colliders array is built from the same four BoxColliders, in the same order as
		// uibuttons.
		Fx.Set(promotion, "root", chooser, "uibuttons", choices, "colliders", choices.Select(b => (Collider)b.GetComponent<BoxCollider>()).ToArray());

		ui.caissaEffect = Fx.Set(Fx.Add<CaissaEffectController>(go, "CaissaEffect"), "bg", ui.bg, "root", root.GetComponent<UIRoot>());
		ui.CaissaRemainObject = Fx.Child(go, "CaissaRemain");
		ui.CaissaRemainSprite = Fx.Add<UISprite>(ui.CaissaRemainObject, "Count");
		// Count2 holds two digit sprites, which ShowBoard joins when the single Count sprite is
		// inactive.
		ui.CaissaNum2 = Fx.Child(ui.CaissaRemainObject, "Count2");
		Fx.Add<UISprite>(ui.CaissaNum2, "FirstDigit");
		Fx.Add<UISprite>(ui.CaissaNum2, "SecondDigit");

		var switcher = new GameObject("GameModeSwitcher").AddComponent<GameModeSwitcher>();
		switcher.uiController = ui;
		switcher.networkGameController = Fx.Add<TCPGameController>(switcher.gameObject, "Network");
		switcher.practiceGameController = Fx.Add<PracticeGameController>(switcher.gameObject, "Practice");
		switcher.watchGameController = Fx.Add<WatchGameController>(switcher.gameObject, "Watch");
		switcher.testGameController = Fx.Add<TestGameController>(switcher.gameObject, "Test");
		// GetComponentsInChildren skips inactive objects by default. All four controllers are
		// still active here, so each gets the switcher before it is deactivated.
		foreach (var controller in switcher.GetComponentsInChildren<GameController>()) {
			controller.gameModeSwitcher = switcher;
			controller.gameObject.SetActive(false);
		}
		BuildOnlineParts(ui, switcher.networkGameController);
		BuildWatchParts(ui, switcher.watchGameController);
		ShareParts(ui, switcher);
	}

	static UserData GameUser(GameObject parent, string name, PieceCountData captured)
	{
		var user = Fx.Add<UserData>(parent, name);
		return Fx.Set(user, "pieceCountData", captured, "NameLabels", new[] { Fx.Add<UILabel>(user.gameObject, "Name") },
			"TimeLabels", new[] { Fx.Add<UILabel>(user.gameObject, "Time") });
	}

	static string MoveOnBoard(string arg)
	{
		var board = UnityEngine.Object.FindObjectOfType<Board>();
		if (board == null) return "no board\n";
		// For "move e2e4", "e2" and "e4" each become a Coordinate, and the piece object on each
		// square is tapped. An argument shorter than four characters throws, and Run prints that
		// as an error.
		Commands.Tap(board.piece(new Coordinate(arg.Substring(0, 2))).gameObject);
		Commands.Tap(board.piece(new Coordinate(arg.Substring(2, 2))).gameObject);
		// A refused move whose second tap picked a piece: tapping it again lets it go.
		if (board.IsTap()) Commands.Tap(board.piece(new Coordinate(arg.Substring(2, 2))).gameObject);
		return "";
	}

	// The board (white capitals, rank 8 on top), the effects on its squares, the result and the Caissa moves left.
	static string ShowBoard()
	{
		var board = UnityEngine.Object.FindObjectOfType<Board>();
		// Only a board under a GameUIController counts, so the boards of the collection and
		// board-effect scenes print nothing here.
		var ui = board == null ? null : board.GetComponentInParent<GameUIController>();
		if (ui == null) return "";
		var s = new StringBuilder();
		for (int y = 7; y >= 0; y--) {
			s.Append("  " + (y + 1));
			for (int x = 0; x < 8; x++) {
				var p = board.piece(new Coordinate(x, y));
				s.Append(' ').Append(p.white ? p.type.ToOneLetter() : p.type.ToOneLetter().ToLower());
			}
			s.AppendLine();
		}
		s.AppendLine("    a b c d e f g h");
		var effects = board.boardEffect.transform;
		for (int i = 0; i < effects.childCount; i++)
			s.AppendLine("  effect " + effects.GetChild(i).name.Replace("(Clone)", "") + " " + board.coordinate(effects.GetChild(i).localPosition));
		var result = ui.endCutinEffect.resultEffect.centerTextEffect.centerTextSprite.spriteName;
		// The result line appears only once the center text has a sprite name.
		if (!string.IsNullOrEmpty(result)) s.AppendLine("  " + result);
		if (ui.CaissaRemainObject.activeInHierarchy && !string.IsNullOrEmpty(ui.CaissaRemainSprite.spriteName))
			s.AppendLine("  caissa " + (ui.CaissaRemainSprite.gameObject.activeSelf ? ui.CaissaRemainSprite.spriteName : string.Concat(ui.CaissaNum2.GetComponentsInChildren<UISprite>().Select(d => d.spriteName))));
		return s.ToString();
	}
}
