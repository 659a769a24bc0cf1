// Scene 10 (collection): InfoView on "00Info Scroll View" with its grid and cell prefab, and CollectionPanel (stars,
// labels, card art, a board for the recorded positions with its Paging buttons), hidden until a cell is tapped;
// `show` adds the card's art, page and board. `loginbonus DAY MESSAGE1|MESSAGE2` shows the login bonus on any screen
// (`show` adds its pictures).
using System.Linq;
using Chess;
using UnityEngine;

public static partial class Scenes
{
	static void BuildCollection()
	{
		// The Contains check keeps a second build of this scene from adding ShowCard again, which
		// would print the card twice in each show.
		if (!Commands.Shows.Contains(ShowCard)) Commands.Shows.Add(ShowCard);
		var root = Fx.Root();
		// The cell prefab wires its sprite and Title label into CollectionCell, and its UIButton
		// calls the cell's Click method by name through an EventDelegate.
		var cell = EngineHost.Prefab("Cell", g => {
			g.AddComponent<BoxCollider>();
			var c = Fx.Set(g.AddComponent<CollectionCell>(), "sprite", g.AddComponent<UISprite>(), "label", Fx.Add<UILabel>(g, "Title"));
			g.AddComponent<UIButton>().onClick.Add(new EventDelegate(c, "Click"));
		});
		var p = Fx.Child(root, "CollectionPanel", typeof(UIPanel), typeof(CollectionPanel));
		// Alpha 0 keeps the panel and all its children out of show, since Commands.Hidden skips
		// anything under a UIPanel whose alpha is 0. The object itself stays active, so
		// FindObjectOfType in ShowCard still finds it.
		p.GetComponent<UIPanel>().alpha = 0;
		var panel = p.GetComponent<CollectionPanel>();
		var board = Fx.Add<Board>(p, "Board");
		var piece = EngineHost.Prefab("Piece", g => Fx.Set(g.AddComponent<Piece>(), "sprite", Fx.Add<UISprite>(g, "Sprite")));
		// One Number prefab serves for both the column and the row numbers.
		var number = EngineHost.Prefab("Number", g => Fx.Add<UILabel>(g, "Label"));
		Fx.Set(board, "Width", 600f, "Height", 600f, "piecePrefab", piece, "numberColPrefab", number, "numberRowPrefab", number,
			"pieceParent", Fx.Child(board.gameObject, "Pieces"), "numberParent", Fx.Child(board.gameObject, "Numbers"));
		panel.paging = Fx.Add<Paging>(p, "Paging");
		panel.paging.OnPaging = new EventDelegate(panel, "OnPaging");
		// Each paging child is named after the Paging method it calls, so `tap Next` reaches
		// Paging.Next.
		foreach (var m in new[] { "First", "Previous", "Next", "Last" }) Fx.Button(panel.paging.gameObject, m, panel.paging);
		Fx.Button(p, "Dismiss", panel);
		// Star1 to Star5 are labels that each read "*"; the two Info labels fill extraDataLabels
		// in that order.
		Fx.Set(panel, "titleLabel", Fx.Add<UILabel>(p, "Title"), "descriptionLabel", Fx.Add<UILabel>(p, "Description"),
			"rareStars", Enumerable.Range(1, 5).Select(i => Fx.Label(p, "Star" + i, "*")).ToArray(),
			"extraDataLabels", new[] { Fx.Add<UILabel>(p, "Info1"), Fx.Add<UILabel>(p, "Info2") },
			"CardSprite", Fx.Add<UISprite>(p, "Card"), "textBoxSprite", Fx.Add<UISprite>(p, "TextBox"), "board", board, "boardObject", board.gameObject);

		var view = Fx.Add<InfoView>(root, "00Info Scroll View");
		Fx.Set(view, "grid", Fx.Add<UIGrid>(view.gameObject, "Grid"), "cellPrefab", cell, "collectionPanel", panel);
	}

	// The open card: its art, the page of its positions and the board (white capitals, rank 8 on top).
	static string ShowCard()
	{
		var panel = Object.FindObjectOfType<CollectionPanel>();
		// Returns nothing when no panel exists or it is hidden, so show prints no card outside
		// this scene or while no card is open.
		if (panel == null || panel.IsHidden()) return "";
		// Card and Board are looked up by the child names that BuildCollection gives them.
		// Renaming either one there makes this lookup fail with a null reference.
		var card = "  card " + panel.transform.Find("Card").GetComponent<UISprite>().spriteName + "\n";
		// When the Board object is inactive, only the art line is printed.
		if (!panel.transform.Find("Board").gameObject.activeSelf) return card;
		var board = panel.GetComponentInChildren<Board>();
		// Page and count come as Paging holds them, for example "position 1 of 3".
		var s = card + "  position " + panel.paging.page + " of " + panel.paging.maxPage + "\n";
		// Rows run from y = 7 down to 0, so the line that starts with "8" comes first. Each square
		// prints its piece's one-letter type, lowercased when the piece is black.
		for (int y = 7; y >= 0; y--)
			s += "  " + (y + 1) + string.Concat(Enumerable.Range(0, 8).Select(x => board.piece(new Coordinate(x, y))).Select(q => " " + (q.white ? q.type.ToOneLetter() : q.type.ToOneLetter().ToLower()))) + "\n";
		return s;
	}

	/// <summary>
	/// The static constructor runs once, before Scenes is first used. So loginbonus and its image
	/// line are registered once for the whole run, whatever scene is built.
	/// </summary>
	static Scenes()
	{
		Commands.Extra["loginbonus"] = arg => {
			var words = arg.Split(' ', 2);
			// "loginbonus 3 Hi|Bye" gives day 3 and the messages "Hi" and "Bye". With no text, "|"
			// splits into two empty messages, and text without "|" leaves the second message
			// empty.
			var messages = (words.Length > 1 ? words[1] : "|").Split('|');
			// A day that is not a number throws here, and Commands.Run prints that as an "error:"
			// line.
			var day = int.Parse(words[0]);
			// Each call builds a new popup; earlier ones are not removed here.
			var bonus = LoginBonusPopup();
			bonus.Show(messages[0], messages.Length > 1 ? messages[1] : "", day);
			bonus.SetTexturePath(new[] { "users/icon", "users/icon", "users/icon" }, day, () => Debug.Log("login bonus pictures loaded"));
			return "";
		};
		// Adds one line for each active UITexture that has a texture and sits under a LoginBonus,
		// giving its name and width x height. This check does not skip objects under a faded-out
		// panel.
		Commands.Shows.Add(() => string.Concat(Commands.Active().Select(g => g.GetComponent<UITexture>())
			.Where(t => t != null && t.mainTexture != null && t.GetComponentInParent<LoginBonus>() != null).Select(t => "  [image] " + t.name + " " + t.width + "x" + t.height + "\n")));
	}

	// The login bonus popup as its prefab holds it: two panels, seven days with their marks, the bonus layouts.
	static LoginBonus LoginBonusPopup()
	{
		var go = new GameObject("LoginBonus");
		var bonus = go.AddComponent<LoginBonus>();
		var panel1 = Fx.Child(go, "Panel1");
		var panel2 = Fx.Child(go, "Panel2");
		Fx.Add<UITexture>(Fx.Child(Fx.Child(panel1, "BGs"), "Contents"), "BGPanel").gameObject.SetActive(false);
		// Day1 to Day7 each get a BG1Game child with inactive DoneFinish and Done labels. The
		// array holds the Day objects, which are the parents of BG1Game.
		var days = Enumerable.Range(1, 7).Select(i => {
			var bg = Fx.Child(Fx.Child(panel1, "Day" + i), "BG1Game");
			Fx.Label(bg, "DoneFinish", "finished").SetActive(false);
			Fx.Label(bg, "Done", "done").SetActive(false);
			return bg.transform.parent.gameObject;
		}).ToArray();
		System.Func<string, GameObject> layout = name => {
			var l = Fx.Child(panel2, name);
			// BonusSemi gets no textures, BonusFinal gets only Now, and every other layout gets
			// Now and Next. The textures and the layout all start inactive.
			foreach (var t in name == "BonusSemi" ? new string[0] : name == "BonusFinal" ? new[] { "Now" } : new[] { "Now", "Next" })
				Fx.Add<UITexture>(l, t).gameObject.SetActive(false);
			l.SetActive(false);
			return l;
		};
		Fx.Button(panel2, "Close", bonus);
		Fx.Set(bonus, "Panel1", panel1, "Panel2", panel2, "day", days, "BonusNormal", layout("BonusNormal"), "BonusSemi", layout("BonusSemi"),
			"BonusFinal", layout("BonusFinal"), "Message1", Fx.Add<UILabel>(panel1, "Message1"), "Message2", Fx.Add<UILabel>(panel2, "Message2"));
		// Both panels start inactive, so nothing of the popup shows until LoginBonus activates
		// them.
		panel1.SetActive(false);
		panel2.SetActive(false);
		return bonus;
	}
}
