// Scenes 11-17: the effect preview panels (the *Test components, pressed with `gui LABEL`, the opening popup's
// with `tap`) with the effects they point at; `show` adds a line with the state of the panel's effect.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// These helpers let every scene builder make objects as a scene file holds them: children with
	/// components, serialized fields set by name, and buttons wired to a method name.
	/// </summary>
	static class Fx
	{
		/// <summary>
		/// The static constructor runs on first use of Fx, so State joins Shows exactly once per
		/// run.
		/// </summary>
		static Fx() { Commands.Shows.Add(State); }

		public static GameObject Root() { return new GameObject("UI Root", typeof(UIRoot)); }

		public static GameObject Child(GameObject parent, string name, params System.Type[] types)
		{
			// With no types, the object has only its Transform.
			var go = new GameObject(name, types);
			go.transform.parent = parent.transform;
			return go;
		}

		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			// Returns the component rather than the child object that carries it.
			return Child(parent, name, typeof(T)).GetComponent<T>();
		}

		// Serialized fields (name, value, ...), private ones too, as the scene file holds them.
		public static T Set<T>(T c, params object[] pairs) where T : Component
		{
			// Pairs alternate field name and value, and the field is looked up on T. A name that T
			// does not declare makes GetField return null, so SetValue throws. An odd number of
			// arguments throws when the missing value is read.
			for (int i = 0; i < pairs.Length; i += 2)
				typeof(T).GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, pairs[i + 1]);
			return c;
		}

		// One background per opponent strength.
		public static Texture2D[] Textures(string prefix)
		{
			// Gives three 8x8 textures; for example, "result_bg_" yields result_bg_0, result_bg_1
			// and result_bg_2.
			return Enumerable.Range(0, 3).Select(i => new Texture2D(8, 8) { name = prefix + i }).ToArray();
		}

		public static GameObject Label(GameObject parent, string name, string text)
		{
			var label = Add<UILabel>(parent, name);
			label.text = text;
			// Returns the object, not the label, so callers can call SetActive on it directly.
			return label.gameObject;
		}

		public static CutinEffect Cutin(GameObject parent)
		{
			var cutin = Child(parent, "Cutin", typeof(Animation), typeof(CutinEffect)).GetComponent<CutinEffect>();
			cutin.cutInPanel = Child(cutin.gameObject, "CutinPanel", typeof(UIPanel));
			// The cut-in panel starts inactive; State reports its active flag as the cut-in's on
			// or off.
			cutin.cutInPanel.SetActive(false);
			cutin.bgTexture = Add<UITexture>(cutin.cutInPanel, "BG");
			cutin.bgTextures = Textures("cutin_bg_");
			return cutin;
		}

		public static void Button(GameObject parent, string method, MonoBehaviour target)
		{
			// The child is named after the method. For example, Fx.Button(p, "Dismiss", panel)
			// makes a "Dismiss" child whose click calls panel.Dismiss, which `tap Dismiss` then
			// reaches.
			Add<UIButton>(parent, method).onClick.Add(new EventDelegate(target, method));
		}

		// An effect prefab that removes itself once played.
		public static GameObject Gone(string name)
		{
			// Every instance of the prefab carries an AutoDestroy with waitSec set to 2.
			return EngineHost.Prefab(name, g => Set(g.AddComponent<AutoDestroy>(), "waitSec", 2f));
		}

		static string Music()
		{
			var bgm = GameBGM.GetComponent();
			// A PlayIndex below 0 means no entry is playing, so the music part is left out.
			return bgm.PlayIndex < 0 ? "" : ", music " + bgm.entries[bgm.PlayIndex].name;
		}

		static string On(bool on) { return on ? "on" : "off"; }

		static string State()
		{
			// The test panels are checked in a fixed order and only the first one found is
			// reported. When none of them is present, State adds nothing.
			var cutin = Object.FindObjectOfType<CutinTest>();
			if (cutin != null) {
				var c = cutin.cutinEffect;
				// When bgTexture has no texture, the ?. operator makes the background name print
				// as empty.
				return "cut-in " + On(c.cutInPanel.activeSelf) + ": vs " + c.vs.spriteName + ", particles " + c.cutinParticle.startColor
					+ ", background " + c.bgTexture.mainTexture?.name + "; game " + On(cutin.game.activeSelf) + "\n";
			}
			var caissa = Object.FindObjectOfType<CaissaEffectTest>();
			if (caissa != null) {
				// The caissa test's objects are found from its parent, the UI Root, by the names
				// that BuildCaissaTest gives them.
				var root = caissa.transform.parent;
				var board = root.Find("Board").GetComponent<UISprite>();
				var bg = root.GetComponentInChildren<BGController>();
				var light = root.Find("CaissaButton/Light").GetComponent<TweenAlpha>();
				var remain = caissa.CaissaRemainObject.activeSelf ? caissa.CaissaRemainSprite.spriteName : "off";
				// The background reads "caissa" if the caissa background is active, otherwise
				// "normal", otherwise "none". An active light prints its tween range and duration,
				// such as "0.00..1.00 in 0.50s". The flash part is empty when no CameraFade
				// exists.
				return "caissa: board alpha " + board.alpha.ToString("F1") + ", board caissa " + On(board.transform.Find("BoardCaissa").GetComponent<UISprite>().enabled)
					+ ", background " + (bg.caissaBG.activeSelf ? "caissa" : bg.normalBG.activeSelf ? "normal" : "none") + ", character " + On(caissa.caissa.gameObject.activeSelf)
					+ ", glow " + On(root.Find("CaissaButton/Glow").GetComponent<ParticleSystem>().enableEmission) + ", light " + (light.gameObject.activeSelf ? light.from.ToString("F2") + ".." + light.to.ToString("F2") + " in " + light.duration.ToString("F2") + "s" : "off")
					+ ", remaining " + remain + ", flash " + Object.FindObjectOfType<CameraFade>()?.alpha.ToString("F2") + Music() + "\n";
			}
			if (Object.FindObjectOfType<ResultTest>() != null) {
				var result = Object.FindObjectOfType<ResultEffect>();
				var t = result.centerTextEffect;
				// The light shows its sprite name only while winLight is active.
				return "result: " + t.centerTextSprite.spriteName + ", light " + (t.winLight.activeSelf ? t.lightSprite.spriteName : "off")
					+ ", background " + result.GetComponentInChildren<UITexture>().mainTexture?.name
					+ ", buttons " + On(result.transform.Find("ResultButtons").gameObject.activeSelf) + Music() + "\n";
			}
			if (Object.FindObjectOfType<BoardEffectTest>() != null)
				return string.Concat(Object.FindObjectsOfType(typeof(TweenPosition)).Cast<TweenPosition>().Select(p => "moved " + p.name.TrimEnd() + " to " + p.to + ", now " + p.transform.localPosition + "\n"));
			if (Object.FindObjectOfType<CommentTest>() != null)
				return string.Concat(GameObject.Find("Comments").GetComponentsInChildren<UILabel>().Select(l => "comment '" + l.text + "' at x " + l.transform.localPosition.x.ToString("F0") + "\n"));
			return "";
		}
	}

	static void BuildCutinTest()
	{
		var root = Fx.Root();
		var test = Fx.Add<CutinTest>(root, "CutinTest");
		test.cutinEffect = Fx.Cutin(root);
		test.game = Fx.Child(root, "Game");
		// The game object starts inactive, so State first reports "game off".
		test.game.SetActive(false);
		Fx.Label(Fx.Child(root, "Waiting", typeof(WaitingEffect)), "Label", "Looking for an opponent...");
	}

	static void BuildResultTest()
	{
		var root = Fx.Root();
		var result = Fx.Child(root, "Result", typeof(Animation), typeof(ResultEffect)).GetComponent<ResultEffect>();
		result.centerTextEffect = Fx.Child(result.gameObject, "CenterText", typeof(Animation), typeof(CenterTextEffect)).GetComponent<CenterTextEffect>();
		var buttons = Fx.Child(result.gameObject, "ResultButtons");
		buttons.SetActive(false);
		// ResultButtons starts inactive, so State reports "buttons off" until the effect turns
		// them on.
		Fx.Set(result, "ResultButtons", buttons, "bgTexture", Fx.Add<UITexture>(result.gameObject, "BG"), "bgTextures", Fx.Textures("result_bg_"));
		Fx.Set(Fx.Add<ResultTest>(root, "ResultTest"), "resultEffect", result);
	}

	static void BuildBoardEffectTest()
	{
		var root = Fx.Root();
		var piece = EngineHost.Prefab("Piece", g => Fx.Set(g.AddComponent<Piece>(), "sprite", Fx.Add<UISprite>(g, "Sprite")));
		// The board is 752 by 752, and BoardInitializer below receives it through its board field.
		var board = Fx.Set(Fx.Add<Board>(root, "Board"), "Width", 752f, "Height", 752f, "piecePrefab", piece);
		Fx.Set(board.gameObject.AddComponent<BoardInitializer>(), "board", board);
		// The test gets the same 752 width and height as the board.
		Fx.Set(Fx.Add<BoardEffectTest>(root, "BoardEffectTest"), "width", 752f, "height", 752f);
	}

	static void BuildCommentTest()
	{
		var root = Fx.Root();
		var prefab = EngineHost.Prefab("Comment", g => g.AddComponent<UILabel>());
		// Comments appear inside the zone (0, 0, 640, 300) and tween for 4 seconds. They are
		// created under Comments, the object whose labels State lists.
		var manager = Fx.Set(Fx.Add<CommentManager>(root, "CommentManager"), "CommentZone", new Vector4(0, 0, 640, 300),
			"tweenTime", 4f, "CommentPrefab", prefab, "CommentParent", Fx.Child(root, "Comments"));
		Fx.Set(Fx.Add<CommentTest>(root, "CommentTest"), "commentManager", manager);
	}

	static void BuildOpeningPopupTest()
	{
		var root = Fx.Root();
		var test = Fx.Add<OpeningSmallPopupTest>(root, "OpeningSmallPopupTest");
		test.smallPopup = Fx.Child(root, "SmallPopup", typeof(UIWidget), typeof(TweenAlpha), typeof(OpeningSmallPopupEffect));
		var ta = test.smallPopup.GetComponent<TweenAlpha>();
		// The tween starts at alpha 0 and is disabled, and the widget's alpha is 0, so the popup
		// draws nothing until the tween is started.
		ta.from = 0;
		ta.enabled = false;
		test.smallPopup.GetComponent<UIWidget>().alpha = 0;
		test.openingSmallPopupEffect = Fx.Set(test.smallPopup.GetComponent<OpeningSmallPopupEffect>(), "ta", ta);
		test.content1 = Fx.Label(test.smallPopup, "Content1", "Popup content 1");
		test.content2 = Fx.Label(test.smallPopup, "Content2", "Popup content 2");
		// `tap Show1`, `tap Show2` and `tap Close` call the test's methods of those names.
		Fx.Button(root, "Show1", test);
		Fx.Button(root, "Show2", test);
		Fx.Button(test.smallPopup, "Close", test);
		// The popup is deactivated only after its labels and Close button are added under it.
		test.smallPopup.SetActive(false);
	}

	static void BuildCaissaTest()
	{
		var root = Fx.Root();
		var bg = Fx.Add<BGController>(root, "BG");
		var button = Fx.Child(root, "CaissaButton", typeof(UISprite), typeof(TweenAlpha));
		var chara = Fx.Add<UISprite>(button, "Caissa");
		var ta = button.GetComponent<TweenAlpha>();
		// The button's tween starts disabled; it is handed to CaissaButtonEffect as buttonTA.
		ta.enabled = false;
		// The one Glow particle system is the emitter that State reports as "glow".
		var cbe = Fx.Set(button.AddComponent<CaissaButtonEffect>(), "buttonTA", ta, "particles", new List<ParticleSystem> { Fx.Add<ParticleSystem>(button, "Glow") });
		var light = Fx.Child(button, "Light", typeof(UISprite), typeof(TweenAlpha), typeof(CaissaButtonBGLightEffect));
		light.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
		var board = Fx.Add<UISprite>(root, "Board");
		var boardCaissa = Fx.Add<UISprite>(board.gameObject, "BoardCaissa");
		// The disabled BoardCaissa sprite makes State report "board caissa off" at the start.
		boardCaissa.enabled = false;
		// The appear, full-screen and front effects are Gone prefabs, so each instance removes
		// itself 2 seconds after it is made.
		var cec = Fx.Set(Fx.Add<CaissaEffectController>(root, "CaissaEffect"), "caissaAppearEffect", Fx.Gone("CaissaAppear"),
			"caissaButtonCharaSprite", chara, "board", board, "boardCaissa", boardCaissa, "bg", bg, "caissaFullScreen", Fx.Gone("CaissaFullScreen"),
			"caissaFrontEffect", Fx.Gone("CaissaFront"), "root", root.GetComponent<UIRoot>(), "caissaButtonEffect", cbe);
		var test = Fx.Add<CaissaEffectTest>(root, "CaissaEffectTest");
		test.caissa = chara;
		test.CaissaRemainObject = Fx.Child(button, "CaissaRemain", typeof(UIWidget));
		test.CaissaRemainSprite = Fx.Add<UISprite>(test.CaissaRemainObject, "Num");
		test.CaissaRemainBG = Fx.Child(test.CaissaRemainObject, "BG");
		test.CaissaRemainObject.SetActive(false);
		var gc = Fx.Child(root, "GameController");
		// The GameController object is inactive, so the TCPGameController added to it does not get
		// Awake while it stays inactive.
		gc.SetActive(false);
		Fx.Set(test, "cec", cec, "cbble", light.GetComponent<CaissaButtonBGLightEffect>(), "cbe", cbe, "gc", gc.AddComponent<TCPGameController>());
	}

	static void BuildDrawOfferTest()
	{
		var root = Fx.Root();
		var ui = Fx.Add<GameUIController>(root, "GameUI");
		ui.cutinEffect = Fx.Cutin(root);
		ui.bg = Fx.Add<BGController>(root, "BG");
		ui.caissaEffect = Fx.Add<CaissaEffectController>(root, "CaissaEffect");
		ui.BottomNormal = Fx.Child(root, "BottomNormal");
		ui.DrawButton = Fx.Add<UIButton>(ui.BottomNormal, "Draw");
		ui.ResignButton = Fx.Add<UIButton>(ui.BottomNormal, "Resign");
		ui.BottomDrawOffered = Fx.Child(root, "DrawOffered", typeof(DrawOfferedEffect));
		ui.DrawAcceptButton = Fx.Add<UIButton>(ui.BottomDrawOffered, "Accept");
		ui.DrawDeclinedButton = Fx.Add<UIButton>(ui.BottomDrawOffered, "Decline");
		ui.BottomDrawOffering = Fx.Child(root, "DrawOffering", typeof(DrawOfferingEffect));
		ui.DrawOfferingLabel = Fx.Add<UILabel>(ui.BottomDrawOffering, "Label");
		ui.DrawOfferingLabel.text = "Waiting for the answer...";
		// Both draw panels start inactive, leaving only BottomNormal with Draw and Resign on
		// screen.
		ui.BottomDrawOffered.SetActive(false);
		ui.BottomDrawOffering.SetActive(false);
		Fx.Set(Fx.Add<DrawOfferEffectTest>(root, "DrawOfferEffectTest"), "guc", ui);
	}
}
