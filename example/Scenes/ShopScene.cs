// Scene 6 (shop): ShopController with the age question, the shop frame (back button), the scroll view's grid,
// the spinner and the ShopCell prefab (labels, button sprite and buy button), wired as the scene file wires them.
using UnityEngine;

public static partial class Scenes
{
	static void BuildShop()
	{
		var root = new GameObject("Shop");
		var shop = root.AddComponent<ShopController>();
		System.Func<GameObject, string, Component, string, GameObject> button = (parent, name, target, method) => {
			var b = Fx.Child(parent, name, typeof(UIButton));
			b.GetComponent<UIButton>().onClick.Add(new EventDelegate((MonoBehaviour)target, method));
			return b;
		};
		var age = Fx.Add<UIPanel>(root, "AgeCheck");
		Fx.Label(age.gameObject, "Question", "How old are you?");
		foreach (var m in new[] { "AgeAbove20", "Age16to19", "AgeUnder16" }) button(age.gameObject, m, shop, m);
		var frame = Fx.Add<UIPanel>(root, "ShopFrame");
		button(frame.gameObject, "Back", shop, "Back");
		var contents = Fx.Child(root, "ShopContents");
		var scroll = Fx.Add<UIScrollView>(contents, "ScrollView");
		var grid = Fx.Add<UIGrid>(scroll.gameObject, "Grid");
		grid.arrangement = UIGrid.Arrangement.Vertical;
		var indicator = Fx.Child(root, "Indicator", typeof(UISprite), typeof(RotateAll));
		shop.cellPrefab = EngineHost.Prefab("ShopCell", p => {
			var cell = p.AddComponent<ShopCell>();
			Fx.Set(cell, "TitleLabel0", Fx.Add<UILabel>(p, "Title"), "TitleLabel1", Fx.Add<UILabel>(p, "Title1"), "TitleLabel2", Fx.Add<UILabel>(p, "Title2"),
				"DescriptionLabel", Fx.Add<UILabel>(p, "Description"), "BGSprite", p.AddComponent<UISprite>());
			var buy = button(p, "Buy", cell, "Purchase");
			Fx.Set(cell, "PriceLabel", Fx.Add<UILabel>(buy, "Price"), "ButtonSprite", buy.AddComponent<UISprite>(), "Button", buy.GetComponent<UIButton>());
		});
		// buy N: taps the buy button of the N-th cell from the top (the cells are copies with one name).
		Commands.Extra["buy"] = n => Commands.Tap(grid.transform.GetChild(int.Parse(n)).Find("Buy").gameObject);
		Fx.Set(shop, "AgeCheckPanel", age, "ShopFramePanel", frame, "ShopContentsObject", contents, "Grid", grid, "IndicatorObject", indicator, "scrollView", scroll);
	}
}
