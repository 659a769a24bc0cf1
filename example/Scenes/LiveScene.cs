// Scene 8 (live): LiveController with its paging, refresh button, player count and LiveCell prefab; and the watch parts of
// scene 2 (BuildWatchParts, from BuildGame): WatchGameController's paging, notation list, flip, next-game, audience and
// comment popup; `show` adds each row's button and ribbons and the page.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Scenes
{
	// A Paging whose changes go to target.OnPaging, with its First, Previous, Next and Last buttons.
	static Paging PagingButtons(GameObject parent, MonoBehaviour target)
	{
		var paging = Fx.Add<Paging>(parent, "Paging");
		// The delegate names the target's method as a string, so target must have an OnPaging
		// method; a renamed method breaks paging silently.
		paging.OnPaging = new EventDelegate(target, "OnPaging");
		// The four buttons are named after Paging's own methods and given the Paging as their
		// target.
		foreach (var method in new[] { "First", "Previous", "Next", "Last" }) Fx.Button(paging.gameObject, method, paging);
		return paging;
	}

	static void BuildLive()
	{
		// The check keeps ShowLive from being listed twice when BuildLive runs again.
		if (!Commands.Shows.Contains(ShowLive)) Commands.Shows.Add(ShowLive);

		var live = Fx.Add<LiveController>(Fx.Root(), "Live");
		var go = live.gameObject;
		GameButton(go, "Back", live, "Back");
		GameButton(go, "Refresh", live, "Referesh");
		var scroll = Fx.Add<UIScrollView>(go, "ScrollView");
		Fx.Add<UIGrid>(scroll.gameObject, "Grid").arrangement = UIGrid.Arrangement.Vertical;
		// The LiveCell prefab is wired once here and copied for each row; ShowLive later looks up
		// its child named "Replay" and its sprites whose names end in "Ribbon".
		var cell = EngineHost.Prefab("LiveCell", p => {
			var c = p.AddComponent<LiveCell>();
			var replay = GameButton(p, "Replay", c, "Replay");
			replay.gameObject.AddComponent<UISprite>();
			// Each array holds White at index 0 and Black at index 1; the name labels sit on the
			// LeftUser and RightUser buttons.
			Fx.Set(c, "NameLabels", new[] { GameButton(p, "White", c, "LeftUser"), GameButton(p, "Black", c, "RightUser") }.Select(b => b.gameObject.AddComponent<UILabel>()).ToArray(),
				"ValueLabels", new[] { Fx.Add<UILabel>(p, "WhiteRating"), Fx.Add<UILabel>(p, "BlackRating") },
				"AvatarTextures", new[] { Fx.Add<UITexture>(p, "WhiteAvatar"), Fx.Add<UITexture>(p, "BlackAvatar") },
				"RibbonSprites", new[] { Fx.Add<UISprite>(p, "WhiteRibbon"), Fx.Add<UISprite>(p, "BlackRibbon") },
				"ReplayButton", replay, "TimeLabel", Fx.Add<UILabel>(p, "Time"), "DateLabel", Fx.Add<UILabel>(p, "Date"));
		});
		// The controller's fields are set by name, so each string must match a LiveController
		// field.
		Fx.Set(live, "playersLabel", Fx.Add<UILabel>(go, "Players"), "ScrollView", scroll, "paging", PagingButtons(go, live), "CellPrefab", cell);
	}

	static void BuildWatchParts(GameUIController ui, WatchGameController watch)
	{
		var go = Fx.Child(ui.gameObject, "Watch");
		// These arrays are assigned, not appended to, so this must run before ShareParts appends
		// the SNS button to watchUIs, or that button would be lost.
		ui.watchUIs = new[] { go };
		ui.gameUIs = new[] { ui.CaissaButton.gameObject };
		// The position (with the board's numbers) comes before game_start shows GameContainer.
		Fx.Set(ui.board, "numberParent", Fx.Child(ui.gameObject, "Numbers"));
		GameButton(go, "Flip", watch, "ClickInverse");
		GameButton(go, "Notation", watch, "ClickNotation");
		GameButton(go, "NextGame", watch, "GoNext");
		var notation = Fx.Add<UIScrollView>(go, "NotationList");
		Fx.Add<UIGrid>(notation.gameObject, "Grid").arrangement = UIGrid.Arrangement.Vertical;
		// The notation list starts hidden.
		notation.gameObject.SetActive(false);
		var comments = Fx.Set(Fx.Add<CommentManager>(go, "CommentManager"), "CommentZone", new Vector4(0, 0, 640, 300), "tweenTime", 4f,
			"CommentPrefab", EngineHost.Prefab("Comment", g => g.AddComponent<UILabel>()), "CommentParent", Fx.Child(go, "Comments"));
		// The On and Off sprites added below become children of these two buttons.
		var show = GameButton(go, "ShowComments", watch, "ShowChatClick").gameObject;
		var send = GameButton(go, "Comment", watch, "ChatPopupClick").gameObject;
		var popup = Fx.Child(go, "CommentPopup");
		var scroll = Fx.Add<UIScrollView>(popup, "ScrollView");
		GameButton(popup, "Close", watch, "ClosePopUp");
		// The popup is hidden only after its scroll view and Close button are added.
		popup.SetActive(false);
		Fx.Set(watch, "notationLabel", Fx.Add<UILabel>(go, "Move"), "paging", PagingButtons(go, watch), "notationScrollView", notation,
			"notationCell", EngineHost.Prefab("NotationCell", p => { p.AddComponent<UIButtonAction>(); Fx.Add<UILabel>(p, "Label"); }),
			"commentManager", comments, "audienceLabelNum", Fx.Add<UILabel>(go, "Audience"),
			"ShowChatButton", show, "ShowChatButtonBackgroundOn", Fx.Add<UISprite>(show, "On"), "ShowChatButtonBackgroundOff", Fx.Add<UISprite>(show, "Off"),
			"ChatBoxButton", send, "ChatBoxButtonBackgroundOn", Fx.Add<UISprite>(send, "On"), "ChatBoxButtonBackgroundOff", Fx.Add<UISprite>(send, "Off"),
			"ChatBoxButtonBackgroundDelay", Fx.Add<UISprite>(send, "Wait"), "ChatPopupContent", popup, "ChatScrollView", scroll,
			"grid", Fx.Add<UIGrid>(scroll.gameObject, "Grid"), "ChatCell", EngineHost.Prefab("CommentCell", p => p.AddComponent<ChatCell>().chatText = Fx.Add<UILabel>(p, "Text")));
	}

	// Each live row's button sprite (btn_live or btn_replay) and result ribbons, and the page of a Paging.
	static string ShowLive()
	{
		var s = new StringBuilder();
		// Rows are numbered among the active objects that have a LiveCell; for example, with
		// active objects [header, cellA, cellB], cellA is row 0 and cellB is row 1.
		foreach (var (cell, i) in Commands.Active().Select(g => g.GetComponent<LiveCell>()).Where(c => c != null).Select((c, i) => (c, i)))
			s.AppendLine("  row " + i + ": " + cell.transform.Find("Replay").GetComponent<UIButton>().normalSprite
				+ string.Concat(cell.GetComponentsInChildren<UISprite>().Where(r => r.name.EndsWith("Ribbon")).Select(r => " " + r.name + " " + r.spriteName)));
		var paging = Object.FindObjectOfType<Paging>();
		// The page line is written only when a Paging is found and active in the hierarchy.
		if (paging != null && paging.gameObject.activeInHierarchy) s.AppendLine("  page " + paging.page + " of " + paging.maxPage);
		// With no cells and no shown Paging, the result is an empty string.
		return s.ToString();
	}
}
