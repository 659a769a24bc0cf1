// Scene 5 (settings): SettingController with its switches (tag = config key), a number field (its Enter sends the config),
// the board design tab, the account fields and its buttons (named after the controller's methods), wired as the scene file wires them.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static void BuildSettings()
	{
		var root = new GameObject("Settings");
		var controller = root.AddComponent<SettingController>();
		var switches = new[] { "bgm", "se", "show_effect", "practice_caissa" };
		var buttons = System.Array.ConvertAll(switches, tag => SettingsSwitch(root, controller, tag));
		var board = SettingsChild(root, "Board").AddComponent<SpriteTab>();
		board.onChange = new EventDelegate(controller, "OnBoardCollectionTabChange");
		var tabs = new UIButton[3];
		var highlights = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			tabs[i] = SettingsChild(board.gameObject, "board" + i).AddComponent<UIButton>();
			highlights[i] = SettingsChild(tabs[i].gameObject, "Selected");
			highlights[i].AddComponent<UILabel>().text = "selected";
		}
		SettingsSet(board, "tabs", tabs, "highlights", highlights);
		var ratingRange = SettingsChild(root, "rating_range").AddComponent<UIInput>();
		ratingRange.onSubmit.Add(new EventDelegate(controller, "UpdateConfig"));
		SettingsSet(controller, "BGMSwitch", buttons[0], "SESwitch", buttons[1], "SwitchButtons", buttons,
			"Inputs", new[] { ratingRange }, "inputTags", new[] { "rating_range" },
			"EmailInput", SettingsChild(root, "Email").AddComponent<UIInput>(),
			"PasswordInput", SettingsChild(root, "Password").AddComponent<UIInput>(),
			"ConfirmPasswordInput", SettingsChild(root, "ConfirmPassword").AddComponent<UIInput>(), "BaordSpriteTabs", board);
		foreach (var m in new[] { "SettingAccount", "Logout", "ClickTerm", "ClickPrivacy", "ClickCommercial", "ClickHelp", "ClickContactUs", "Back" })
			SettingsChild(root, m).AddComponent<UIButton>().onClick.Add(new EventDelegate(controller, m));
	}

	// A switch: its On/Off sprites (labelled "on"/"off"), a tap switches it, OnSwitch goes to the controller.
	static SwitchButton SettingsSwitch(GameObject root, SettingController controller, string tag)
	{
		var go = SettingsChild(root, tag);
		var s = go.AddComponent<SwitchButton>();
		s.tag = tag;
		s.OnSwitch = new EventDelegate(controller, tag == "bgm" ? "OnSwitchBGM" : tag == "se" ? "OnSwitchSE" : "OnSwitch");
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(s, "Switch"));
		var on = SettingsChild(go, "On").AddComponent<UISprite>();
		var off = SettingsChild(go, "Off").AddComponent<UISprite>();
		on.gameObject.AddComponent<UILabel>().text = "on";
		off.gameObject.AddComponent<UILabel>().text = "off";
		return SettingsSet(s, "OnSprite", on, "OffSprite", off);
	}

	static GameObject SettingsChild(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Serialized fields (name, value, ...), private ones too, as the scene file holds them.
	static T SettingsSet<T>(T c, params object[] pairs)
	{
		for (int i = 0; i < pairs.Length; i += 2)
			typeof(T).GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, pairs[i + 1]);
		return c;
	}
}
