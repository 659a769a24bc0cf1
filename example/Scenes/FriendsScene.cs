// Scene 7 (friends): FriendController's screen in Unity UI: the own panel (also the row that the friend and request
// lists copy, with its FriendUserDetailButton) and the popups (challenge, invite, requests, manual, alert, ChatComponent).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// These are the Unity UI counterparts of the Fx helpers for the friends screen. Each one sets
	/// the new object's active state right after creating it under its parent.
	/// </summary>
	static class Ugui
	{
		public static GameObject Obj(GameObject parent, string name, bool active = true, params Type[] types)
		{
			var go = Fx.Child(parent, name, types);
			go.SetActive(active);
			return go;
		}

		public static Button Btn(GameObject parent, string name, UnityAction click, bool active = true)
		{
			var b = Obj(parent, name, active, typeof(Button)).GetComponent<Button>();
			// A null click adds no listener; FriendRow's seven buttons are made this way.
			if (click != null) EngineHost.AddPersistentListener(b.onClick, click);
			return b;
		}

		public static Text Txt(GameObject parent, string name, string text = "")
		{
			var t = Obj(parent, name, true, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}

		// A hidden popup; its content goes into the returned "Wrapper", which fades in.
		public static GameObject Popup(GameObject parent, string name, out GameObject popup, params Type[] types)
		{
			// The popup starts inactive while its Wrapper child, which has a CanvasGroup, is
			// active. Activating the popup alone therefore shows its content. The out parameter
			// gets the popup, and the return value is the Wrapper.
			popup = Obj(parent, name, false, types);
			return Obj(popup, "Wrapper", true, typeof(CanvasGroup));
		}
	}

	static GameObject FriendRow(GameObject parent)
	{
		var row = Ugui.Obj(parent, "User", true, typeof(Image), typeof(CanvasGroup), typeof(FriendUserDetailButton));
		foreach (var name in new[] { "ID", "Name", "RatingNum" }) Ugui.Txt(row, name);
		Ugui.Obj(row, "Avatar", true, typeof(Image), typeof(Button));
		// Status and the seven buttons start inactive.
		var status = Ugui.Obj(row, "Status", false);
		var b = new[] { "ChallengingButton", "ChatButton", "MatchingButton", "OfflineButton", "RemoveButton", "AcceptButton", "IgnoreButton" }
			.Select(name => Ugui.Btn(row, name, null, false).gameObject).ToArray();
		// b[1] is ChatButton; its ChatNoticeNum child holds a Text.
		Ugui.Txt(Ugui.Obj(b[1], "ChatNoticeNum", true, typeof(CanvasGroup)), "Text");
		// Only four of the row's objects go into FriendUserDetailButton's fields: Status,
		// ChallengingButton (b[0]), MatchingButton (b[2]) and OfflineButton (b[3]).
		Fx.Set(row.GetComponent<FriendUserDetailButton>(), "status_icon_go", status, "challenge_btn_go", b[0], "matching_btn_go", b[2], "offline_btn_go", b[3]);
		return row;
	}

	/// <summary>
	/// Holds the last search answer until the next show prints it and clears it; null means there
	/// is nothing to print.
	/// </summary>
	static string friendSearch;

	// search name NAME | search ids ID ...: NoticeManager's user search (its caller is not in the project); `show` prints the answer once.
	static void FriendSearchCommand()
	{
		// Returns at once when search is already registered, so a second call adds neither the
		// command nor a second show line.
		if (Commands.Extra.ContainsKey("search")) return;
		Commands.Extra["search"] = arg => {
			// "search name X" searches by the name X, and "search ids 12 34" passes ["12", "34"].
			// Any first word other than "name" is taken as ids. With nothing after it, w[1]
			// throws, and Run prints that as an error.
			var w = arg.Split(' ', 2);
			// The answer arrives through this callback, which writes each user as name, "#" with
			// user_id, then state, joined by commas.
			Action<List<VelteVia.JSONObject>> found = users => friendSearch = "  found: " + string.Join(", ", users.Select(u => u["name"].str + " #" + u["user_id"].str + " " + u["state"].str)) + "\n";
			if (w[0] == "name") NoticeManager.Instance.SearchUsersInfoByName(w.Length > 1 ? w[1] : "", found);
			else NoticeManager.Instance.SearchUsersInfoByIDs(w[1].Split(' '), found);
			return "";
		};
		// Reading and clearing friendSearch in one step makes each answer print only once.
		Commands.Shows.Add(() => { var s = friendSearch ?? ""; friendSearch = null; return s; });
	}

	static void BuildFriends()
	{
		var root = new GameObject("Friends");
		var fc = root.AddComponent<FriendController>();
		// These buttons call FriendController methods directly through persistent listeners.
		Ugui.Btn(root, "Back", fc.Back);
		Ugui.Btn(root, "Invite", fc.InviteFriendsButtonClick);
		// RequestNum sits inactive under the Requests button, with a Text child.
		var requestNum = Ugui.Obj(Ugui.Btn(root, "Requests", fc.FriendsRequestButtonClick).gameObject, "RequestNum", false);
		Ugui.Txt(requestNum, "Text");
		Ugui.Btn(root, "Manual", fc.ShowManual);
		var manage = Ugui.Btn(root, "Manage", fc.ManageFriendsButtonClick);
		// Manage starts non-interactable and Done starts hidden; both are handed to the controller
		// at the end.
		manage.interactable = false;
		var done = Ugui.Btn(root, "Done", fc.ChallengeFriendsButtonClick, false);
		// The own panel is also the user field, the row that the friend and request lists copy.
		var user = FriendRow(root);
		var list = Ugui.Obj(root, "FriendList");
		var empty = Ugui.Txt(list, "Empty", "No friends yet.");

		GameObject challenge, invite, requests, manual, alert, chat;
		var w = Ugui.Popup(root, "ChallengePopup", out challenge);
		Ugui.Txt(w, "ChallengeID");
		Ugui.Btn(w, "Blitz", fc.ChallengeBlitz);
		Ugui.Btn(w, "Rapid", fc.ChallengeRapid);
		Ugui.Btn(w, "Close", fc.ChallengePopupHide);

		w = Ugui.Popup(root, "InvitePopup", out invite);
		Ugui.Btn(w, "AddByID", fc.AddByIdShow);
		Ugui.Btn(w, "Facebook", fc.AddByFacebook);
		Ugui.Btn(w, "Close", fc.InvitePopupHide);
		var byId = Ugui.Obj(w, "AddByIDPanel", false);
		// FriendID has an InputField and no UIInput, so `type FriendID TEXT` sets its text without
		// submitting; Send must then be tapped.
		Ugui.Obj(byId, "FriendID", true, typeof(InputField));
		Ugui.Btn(byId, "Send", fc.FriendRequestParamSent);

		w = Ugui.Popup(root, "RequestPopup", out requests);
		var requestList = Ugui.Obj(w, "RequestList");
		Ugui.Txt(w, "txtEmpty", "No requests.");
		Ugui.Btn(w, "Close", fc.RequestPopupHide);

		w = Ugui.Popup(root, "ManualPopup", out manual);
		Ugui.Txt(w, "Text", "Challenge a friend who is online, or add one by user id.");
		Ugui.Btn(w, "Close", fc.HideManual);

		w = Ugui.Popup(root, "AlertPopup", out alert);
		Ugui.Txt(w, "Title");
		Ugui.Txt(w, "Message");
		// Both button sets close the alert through HideAlert.
		Ugui.Btn(Ugui.Obj(w, "ButtonSet1"), "OKButton", fc.HideAlert);
		var set2 = Ugui.Obj(w, "ButtonSet2");
		Ugui.Btn(set2, "OKButton", fc.HideAlert);
		Ugui.Btn(set2, "CancelButton", fc.HideAlert);

		// ChatComponent sits on the popup object itself, while its text, input and send button
		// live under the Wrapper.
		w = Ugui.Popup(root, "ChatPopup", out chat, typeof(ChatComponent));
		var cc = chat.GetComponent<ChatComponent>();
		Fx.Set(cc, "friendNameText", Ugui.Txt(w, "FriendName"), "logText", Ugui.Txt(w, "Log"),
			"input", Ugui.Obj(w, "Message", true, typeof(InputField)).GetComponent<InputField>(), "sendButton", Ugui.Btn(w, "Send", cc.ClickSend));
		Ugui.Btn(w, "Challenge", cc.ClickChallenge);
		Ugui.Btn(w, "Close", fc.ChatPopupHide);

		Fx.Set(fc, "user", user, "friendlist", list, "requestlist", requestList, "challenge_popup", challenge, "invite_popup", invite,
			"request_box_popup", requests, "manual_box_popup", manual, "alert_box_popup", alert, "chat_box_popup", chat,
			"manage_button", manage.gameObject, "challenge_button", done.gameObject, "request_notice_num", requestNum, "friend_empty_text", empty.gameObject);
	}
}
