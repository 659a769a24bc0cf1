// The friend chat popup of the friends screen: the lines with one friend, sent through NoticeManager.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows and sends the chat with one friend. SetChatUserData reads the friend's id, name and online
/// state from a friend-list row and then draws the log. The log itself lives in ChatManager, so
/// this popup only renders it. ClickSend pushes the text through NoticeManager, stores it as the
/// user's own line and redraws.
/// </summary>
public class ChatComponent : MonoBehaviour
{
	public string friend_id;
	[SerializeField] Text friendNameText;
	[SerializeField] Text logText;
	[SerializeField] InputField input;
	[SerializeField] Button sendButton;
	string owner_name;
	string friend_name;
	Action challengeAction;

	public void SetOwnerName(string name)
	{
		owner_name = name;
	}

	public void SetChatUserData(GameObject row, Action challenge)
	{
		// The row shows the id with a leading "#", so "#1234" becomes "1234", the key that
		// ChatManager and NoticeManager use.
		friend_id = row.transform.Find("ID").GetComponent<Text>().text.Replace("#", string.Empty);
		friend_name = friendNameText.text = row.transform.Find("Name").GetComponent<Text>().text;
		challengeAction = challenge;
		// An active offline button on the row disables sending; the log is still shown.
		if (row.transform.Find("OfflineButton").gameObject.activeSelf) {
			ChangeToOffline();
		} else {
			ChangeToOnline();
		}
		AddIncomingChat();
	}

	public void ChangeToOffline()
	{
		sendButton.interactable = false;
	}

	public void ChangeToOnline()
	{
		sendButton.interactable = true;
	}

	// Shows every line with this friend and marks them read.
	public void AddIncomingChat()
	{
		var texts = new List<string>();
		foreach (var line in ChatManager.Instance.Lines(friend_id)) {
			// A null key marks the user's own line, so SetOwnerName must run first or those lines
			// show an empty name.
			texts.Add((line.Key == null ? owner_name : friend_name) + ": " + line.Value);
		}
		logText.text = string.Join("\n", texts.ToArray());
		// Each redraw clears the unread count, so showing the popup counts as reading it.
		ChatManager.Instance.Read(friend_id);
	}

	public void ClickSend()
	{
		if (string.IsNullOrEmpty(input.text)) {
			return;
		}
		NoticeManager.Instance.SendChatFriend(friend_id, input.text);
		// Stored with a null key so that the redraw below lists it under owner_name.
		ChatManager.Instance.Lines(friend_id).Add(new KeyValuePair<string, string>(null, input.text));
		input.text = string.Empty;
		AddIncomingChat();
	}

	public void ClickChallenge()
	{
		challengeAction();
	}
}
