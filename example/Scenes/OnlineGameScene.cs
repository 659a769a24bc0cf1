// Scene 2 (game), the parts that the online match shows: each player's rating, new rating, streak, win rate, avatar
// (a tap opens the chat popup or mutes the opponent) and chat box, the template chat popup, the draw-offering bar and
// the result's play-again and rematch buttons.
using UnityEngine;

public static partial class Scenes
{
	static void BuildOnlineParts(GameUIController ui, TCPGameController network)
	{
		foreach (var user in new[] { ui.FrontSideUserData, ui.BackSideUserData }) {
			var go = user.gameObject;
			var avatar = GameButton(go, "Avatar", ui, user.front ? "ClickUserAvatarFront" : "ClickUserAvatarBack");
			var chat = Fx.Child(go, "Chat");
			Fx.Add<UILabel>(chat, "Text");
			chat.SetActive(false);
			Fx.Set(user, "RatingLabels", new[] { Fx.Add<UILabel>(go, "Rating") }, "NewRatingLabels", new[] { Fx.Add<UILabel>(go, "NewRating") },
				"RatingDiffLabels", new[] { Fx.Add<UILabel>(go, "RatingDiff") }, "WinStreakLabels", new[] { Fx.Add<UILabel>(go, "Streak") },
				"AgainstWinRateLabels", new[] { Fx.Add<UILabel>(go, "WinRate") }, "AvatarTextures", new[] { avatar.gameObject.AddComponent<UITexture>() },
				"chatBox", chat);
			if (user.front) Fx.Set(network, "chat_box_front", chat);
		}

		var popup = Fx.Child(ui.gameObject, "ChatPopup");
		var scroll = Fx.Add<UIScrollView>(popup, "ScrollView");
		GameButton(popup, "Close", network, "ClosePopUp");
		popup.SetActive(false);
		var cell = EngineHost.Prefab("ChatCell", g => g.AddComponent<ChatCell>().chatText = Fx.Add<UILabel>(g, "Text"));
		Fx.Set(network, "ChatPopupContent", popup, "ChatScrollView", scroll, "grid", Fx.Add<UIGrid>(scroll.gameObject, "Grid"), "ChatCell", cell,
			"chat_message_jsons", null); // Unity keeps no List of JSONObject (not serializable): the popup loads users/chats

		ui.BottomDrawOffering = Fx.Child(ui.gameObject, "DrawOffering");
		ui.DrawOfferingLabel = Fx.Add<UILabel>(ui.BottomDrawOffering, "Label");

		var buttons = ui.endCutinEffect.resultEffect.transform.Find("ResultButtons").gameObject;
		Fx.Set(ui.endCutinEffect.resultEffect, "PlayNowButton", buttons.transform.Find("PlayAgain").gameObject,
			"RematchButton", GameButton(buttons, "Rematch", ui, "ClickResultRematch").gameObject);
	}
}
