// Scene 2 (game), the sharing buttons: Twitter, Facebook and mail on the online game's result screen and in the watch
// screen's SNS popup; `show` adds what the device was asked to open (a mailto: link as the mail, the Twitter share).
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Scenes
{
	static void ShareParts(GameUIController ui, GameModeSwitcher switcher)
	{
		if (!Commands.Shows.Contains(ShowOpened)) Commands.Shows.Add(ShowOpened);
		var result = ui.endCutinEffect.resultEffect;
		var buttons = result.transform.Find("ResultButtons").gameObject;
		Fx.Set(result, "TwitterButton", GameButton(buttons, "TwitterButton", ui, "ClickResultTwitter").gameObject, "FacebookButton", ShareFacebook(buttons),
			"MailButton", GameButton(buttons, "MailButton", switcher.networkGameController, "ClickMail").gameObject);

		// Watching: the watch screen's SNS button opens the popup; its mail button carries MailButton.
		var watch = switcher.watchGameController;
		var popup = Fx.Child(ui.gameObject, "SNSPopup");
		GameButton(popup, "TwitterButton", watch, "ClickResultTwitter");
		ShareFacebook(popup);
		Fx.Child(popup, "MailButton", typeof(MailButton));
		GameButton(popup, "Close", watch, "ClosePopUp");
		popup.SetActive(false);
		Fx.Set(watch, "SNSPopupContent", popup);
		var open = GameButton(ui.gameObject, "SNS", watch, "SNSPoupClick").gameObject;
		open.SetActive(false);
		ui.watchUIs = ui.watchUIs.Append(open).ToArray();
	}

	static GameObject ShareFacebook(GameObject parent)
	{
		var go = Fx.Child(parent, "FacebookButton", typeof(UIButton), typeof(FacebookButton));
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(go.GetComponent<FacebookButton>(), "Click"));
		return go;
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
