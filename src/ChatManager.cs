// Keeps this session's friend chat per friend (the sender's id, or null for the user's own line) and the unread counts.
using System.Collections.Generic;
using VelteVia;

/// <summary>
/// Holds each friend's lines in arrival order, plus an unread count that grows with each incoming
/// line until Read drops it. Incoming lines also refresh an open friends screen.
/// </summary>
public class ChatManager : SingletonMonoBehaviour<ChatManager>
{
	Dictionary<string, List<KeyValuePair<string, string>>> lines = new Dictionary<string, List<KeyValuePair<string, string>>>();
	Dictionary<string, int> unread = new Dictionary<string, int>();

	public List<KeyValuePair<string, string>> Lines(string friend_id)
	{
		List<KeyValuePair<string, string>> l;
		// Creates an empty list on first use and returns the stored list itself, so callers can
		// Add to it directly.
		if (!lines.TryGetValue(friend_id, out l)) {
			lines[friend_id] = l = new List<KeyValuePair<string, string>>();
		}
		return l;
	}

	public void AddUserMessage(string user_from, string message)
	{
		Lines(user_from).Add(new KeyValuePair<string, string>(user_from, message));
		// A missing entry counts as 0, so the first message sets 1.
		unread[user_from] = GetFriendMessageCount(user_from) + 1;
		// Refreshes only when a friends screen is in the scene; otherwise the count simply waits.
		var friends = FindObjectOfType<FriendController>();
		if (friends != null) {
			friends.RefreshFriendChat(user_from);
		}
	}

	public int GetFriendMessageCount(string user_id)
	{
		int n;
		return unread.TryGetValue(user_id, out n) ? n : 0;
	}

	public void Read(string friend_id)
	{
		unread.Remove(friend_id);
	}
}
