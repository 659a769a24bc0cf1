// Turns a typed command into a player's input and prints the screen as text (README lists the commands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Commands
{
	// Commands and `show` lines that a scene adds (the board's `move`, the dialogs' `alert`, ...).
	public static readonly Dictionary<string, Func<string, string>> Extra = new Dictionary<string, Func<string, string>>();
	public static readonly List<Func<string>> Shows = new List<Func<string>>();

	public static string Run(string line)
	{
		var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		var arg = words.Length > 1 ? words[1].Trim() : "";
		try {
			switch (words[0]) {
			case "show": return Show();
			case "go": return Go(arg);
			case "tap": return Tap(Find(arg));
			case "type": return Type(arg);
			case "back": EngineHost.PressBack(); return "";
			case "url": WebViewObject.Current.Navigate(arg); return "";
			case "gui": EngineHost.PressGUI(arg); return "";
			case "send": return Send(arg);
			case "alert": Alert.shown[Alert.shown.Count - 1].Press(int.Parse(arg)); return "";
			case "nth": return Tap(Active().Where(g => g.name == arg.Split(' ', 2)[1]).ElementAt(int.Parse(arg.Split(' ')[0])));
			}
			if (Extra.TryGetValue(words[0], out var command)) return command(arg);
			return "unknown command: " + words[0] + "\n";
		} catch (Exception e) {
			return "error: " + e.Message + "\n";
		}
	}

	// The active objects of the screen, parents first.
	public static IEnumerable<GameObject> Active()
	{
		var stack = new Stack<Transform>(EngineHost.Roots.Where(g => g.activeInHierarchy).Select(g => g.transform).Reverse());
		while (stack.Count > 0) {
			var t = stack.Pop();
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--)
				if (t.GetChild(i).gameObject.activeSelf) stack.Push(t.GetChild(i));
		}
	}

	// An active object by its name or the end of its path (a/b/c).
	public static GameObject Find(string name)
	{
		var found = Active().FirstOrDefault(g => g.name == name || Path(g).EndsWith("/" + name));
		if (found == null) throw new Exception("no object " + name);
		return found;
	}

	static string Path(GameObject g)
	{
		return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}

	// A tap as NGUI's camera gives it (press, release, click), or a click of a Unity UI button or toggle.
	public static string Tap(GameObject target)
	{
		var button = target.GetComponent<UnityEngine.UI.Button>();
		var toggle = target.GetComponent<UnityEngine.UI.Toggle>();
		if (button != null) button.Press();
		else if (toggle != null) toggle.isOn = !toggle.isOn;
		else {
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		return "";
	}

	static string Go(string arg)
	{
		var words = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var info = new Hashtable();
		foreach (var pair in words.Skip(1)) {
			var kv = pair.Split('=', 2);
			// The enums (mode, level) as numbers; every other value as the string that the code's callers pass.
			info[kv[0]] = kv[0] == GameModeSwitcher.SceneInfoModeKey || kv[0] == PracticeGameController.SceneInfoLevelKey ? int.Parse(kv[1]) : kv[1];
		}
		SceneManager.Instance.LoadNewScene(Scenes.Ids[words[0]], info);
		return "";
	}

	// type NAME TEXT: the text goes into the input of that object, then Enter submits it.
	static string Type(string arg)
	{
		var words = arg.Split(' ', 2);
		var target = Find(words[0]);
		var text = words.Length > 1 ? words[1] : "";
		var input = target.GetComponent<UIInput>();
		if (input != null) {
			input.value = text;
			input.Submit();
		} else target.GetComponent<UnityEngine.UI.InputField>().text = text;
		return "";
	}

	// send OBJECT METHOD [ARG]: as the native side's UnitySendMessage.
	static string Send(string arg)
	{
		var words = arg.Split(' ', 3);
		var target = GameObject.Find(words[0]);
		if (target == null) throw new Exception("no object " + words[0]);
		target.SendMessage(words[1], words.Length > 2 ? words[2] : null);
		return "";
	}

	// Under a faded-out panel, which draws nothing.
	static bool Hidden(Transform t)
	{
		var panel = t.GetComponent<UIPanel>();
		return panel != null && panel.alpha == 0 || t.parent != null && Hidden(t.parent);
	}

	public static string Show()
	{
		var s = new StringBuilder();
		s.AppendLine("scene " + Scenes.Ids.FirstOrDefault(p => p.Value == EngineHost.CurrentSceneId).Key);
		foreach (var g in Active()) {
			if (Hidden(g.transform)) continue;
			var label = g.GetComponent<UILabel>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) s.AppendLine("  " + Path(g) + ": " + label.text);
			var text = g.GetComponent<UnityEngine.UI.Text>();
			if (text != null && !string.IsNullOrEmpty(text.text)) s.AppendLine("  " + Path(g) + ": " + text.text);
			var input = g.GetComponent<UIInput>();
			if (input != null) s.AppendLine("  " + Path(g) + " [input] " + input.value);
			var button = g.GetComponent<UIButton>();
			if (button != null) s.AppendLine("  " + Path(g) + " [button]" + (button.isEnabled ? "" : " (disabled)"));
			if (g.GetComponent<UnityEngine.UI.Button>() != null) s.AppendLine("  " + Path(g) + " [button]");
		}
		var web = WebViewObject.Current;
		if (web != null && web.Visible) s.AppendLine("web " + web.Url + "\n" + System.Text.RegularExpressions.Regex.Replace(web.Text ?? "", "(<[^>]*>)+", " ").Trim());
		if (web != null) web.EvaluatedJS.ForEach(js => s.AppendLine("  [js] " + js));
		if (web != null) web.EvaluatedJS.Clear();
		foreach (var a in Alert.shown) s.AppendLine("  [dialog] " + a.title + ": " + a.message + " [" + string.Join(" | ", a.buttons.Select((b, i) => i + " " + b)) + "]");
		foreach (var label in EngineHost.GUIButtons) s.AppendLine("  [gui] " + label);
		foreach (var show in Shows) s.Append(show());
		return s.Append(ShowOpened()).ToString();
	}

	// What the device opened since the last `show`; a mailto: link is printed as the mail it composes.
	static string ShowOpened()
	{
		var s = new StringBuilder();
		foreach (var url in EngineHost.Opened) {
			if (!url.StartsWith("mailto:")) {
				s.AppendLine("  [open] " + url.Replace("\n", "\n    "));
				continue;
			}
			var q = url.Substring(url.IndexOf('?') + 1).Split('&').Select(kv => kv.Split('=', 2)).ToDictionary(kv => kv[0], kv => Uri.UnescapeDataString(kv[1]));
			s.AppendLine("  [mail] " + q["subject"]);
			foreach (var line in q["body"].TrimEnd().Split('\n')) s.AppendLine("    " + line);
		}
		EngineHost.Opened.Clear();
		return s.ToString();
	}
}
