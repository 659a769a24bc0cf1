// Scene 2 (game), the sharing buttons: Twitter, Facebook and mail on the online game's result screen and in the watch
// screen's SNS popup.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void ShareParts(GameUIController ui, GameModeSwitcher switcher)
	{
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
}
