// Receiver of the notice server's commands, as NoticeGameTCPIP parses them.
using System.Collections.Generic;
using VelteVia;

/// <summary>
/// Receives one callback per notice-server command, each led by that command's cmd_id: ids, telops,
/// user infos, challenge offers with their cancel and reject, game starts, notices, alerts, errors
/// and friend chat.
/// </summary>
public interface NoticeGameTCPIPDelegate
{
	void RecvCreateID(string cmd_id, string type, string id);
	void RecvTelop(string cmd_id, string telop);
	void RecvUserInfos(string cmd_id, List<JSONObject> userInfos);
	/// <summary>
	/// accept_action and reject_action are strings carried along with the challenge.
	/// </summary>
	void RecvChallenge(string cmd_id, string challenge_id, string user_id, string name, int rating, string game_mode_name, string game_mode_display_name, string accept_action, string reject_action);
	void RecvCancelChallenge(string cmd_id, string challenge_id, string user_id);
	void RecvRejectChallenge(string cmd_id, string challenge_id, string user_id, string reason);
	void RecvGameStart(string cmd_id, string matching_id, string user_id, string game_mode_name);
	/// <summary>
	/// auto_hide tells whether the notice hides by itself; otherwise RecvHideNotice names it by
	/// notice_id.
	/// </summary>
	void RecvShowNotice(string cmd_id, string notice_id, string message, string image_url, string action, bool auto_hide);
	void RecvHideNotice(string cmd_id, string notice_id);
	void RecvError(string cmd_id, string reason);
	void RecvAlert(string cmd_id, JSONObject json);
	void RecvChatFriend(string cmd_id, string user_from, string message);
}
