/*
 * Speaks a line protocol in which each outgoing command is "cmd_id command args". cmd_id is a
 * random 12-character alphanumeric nonce, and the method returns it so that callers can match
 * replies. The static DidReceiveLineToDelegate splits incoming lines on spaces and dispatches them
 * by their second token to typed callbacks on NoticeGameTCPIPDelegate. Reconnection is turned off,
 * and the numbering and filtering hooks are identities, so lines travel unchanged. Free-text
 * arguments such as names and telop or notice fields are URL-escaped, so each one stays a single
 * space-free token.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using VelteVia;

public class NoticeGameTCPIP : GameTCPIP
{
	// 生成時に使われる文字列のみを定義.
	static string validChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
	// Randomのインスタンスは使い回す(続けて作ると同じ種になり、同じ文字列が出る)
	static System.Random random = new System.Random();
	
	public override void Initialize(string host, int port)
	{
		base.Initialize (host, port);

		// Since ReconnectCount is at least 1 in the base catch, a limit of 0 means any dropped
		// connection stops the worker with DidDisconnect or DidFailFirstConnect.
		ReconnectLimit = 0;  // 再接続の回数(デフォルト:50）再接続を行わないなら0に設定すればいい
	}

	// ランダムな文字列を作成する.
	public static string GenerateNonce() 
	{
		return GenerateNonce( 12 );
	}
	/// <summary>
	/// random.Next excludes its upper bound, so each index falls in 0–61. A length of 0 yields an
	/// empty string.
	/// </summary>
	public static string GenerateNonce(int length) 
	{
		// 出力する文字列用のStringBuilderのインスタンス
		var builder = new StringBuilder();
		
		// 利用可能なランダム実行結果を取得する
		for( var i = 0; i < length; i += 1 ) {
			builder.Append( validChars[ random.Next( 0, validChars.Length ) ] );
		}
		return builder.ToString();
	}

	
	/// <summary>
	/// The returned id is the first token that reply lines carry.
	/// </summary>
	string SendWithCmdID(string line)
	{
		string cmd_id = GenerateNonce() ;
		return SendWithCmdID( cmd_id, line );
	}

	string SendWithCmdID(string cmd_id, string line)
	{
		Send ( string.Format("{0} {1}", cmd_id, SingleLine(line)) ) ;
		return cmd_id ;
	}

	// 1コマンドは1行で送るので、改行文字は空白に置き換える.
	static string SingleLine(string line)
	{
		if( line == null ) {
			return line;
		}
		return line.Replace( "\r", " " ).Replace( "\n", " " );
	}
	
	public string SendCreateID(string type)
	{
		return SendWithCmdID( string.Format("create_id {0}",type) ) ;
	}
	
	public string SendChallenge(string challenge_id, string user_id, string game_mode_name)
	{
		return SendWithCmdID( string.Format("challenge {0} {1} {2}",challenge_id, user_id, game_mode_name) ) ;
	}
	
	public string SendCancelChallenge(string challenge_id, string user_id)
	{
		return SendWithCmdID( string.Format("cancel_challenge {0} {1}",challenge_id, user_id) ) ;
	}
	
	public string SendAcceptChallenge(string challenge_id, string user_id, string game_mode_name)
	{
		return SendWithCmdID( string.Format("accept_challenge {0} {1} {2}",challenge_id, user_id, game_mode_name) ) ;
	}
	
	public string SendRejectChallenge(string challenge_id, string user_id, string game_mode_name, string reason)
	{
		return SendWithCmdID( string.Format("reject_challenge {0} {1} {2} {3}",challenge_id, user_id, game_mode_name, reason) ) ;
	}

	public void SendState(string state) {
		SendWithCmdID( string.Format("set_state {0}", state) );
	}

	/// <summary>
	/// Sends two commands, each with its own nonce, and depends on LoginInfo.Instance already
	/// holding the id.
	/// </summary>
	public void SendMyData()
	{
		SendWithCmdID( string.Format("set_user_id {0}", LoginInfo.Instance.id) ) ;
		SendWithCmdID( string.Format("set_system_info {0} {1} {2}", WebServerEnvironment.App.BundleVersion(), WebServerEnvironment.App.Platform(), "chess") ) ;
	}

	/// <summary>
	/// Each id is followed by a space. For example, ["a","b"] with without_me gives "search_users
	/// ids a b options without_me", and an empty array gives "search_users ids " with a trailing
	/// space.
	/// </summary>
	public string SendSearchByUserIDs(string[] user_ids, bool without_me = false) {
		string user_id_params = string.Empty;
		foreach( string user_id in user_ids ) {
			user_id_params += user_id + " ";
		}
		if( without_me ) {
			user_id_params += "options without_me";
		}
		return SendWithCmdID( string.Format("search_users ids {0}",user_id_params) );
	}
	public string SendSearchByName(string user_name, bool without_me = false) {
		// A null or empty name is searched as "*".
		string name = string.IsNullOrEmpty(user_name) ? "*" : user_name;
		if( without_me ) {
			return SendWithCmdID( string.Format("search_users name {0} options without_me", WWW.EscapeURL(name)) ) ;
		}
		else {
			return SendWithCmdID( string.Format("search_users name {0}", WWW.EscapeURL(name)) ) ;
		}
	}
	public string SendGetUserInfo(string user_name)
	{
		return SendWithCmdID( string.Format("search_users id {0}", WWW.EscapeURL(user_name)) ) ;
	}

	public void SendGetTelop()
	{
		SendWithCmdID( "get_telop" ) ;
	}

	public void SendChatFriend( string user_from, string user_to, string message )
	{
		SendWithCmdID( string.Format("chat_friend {0} {1} {2}", user_from, user_to, message) ) ;
	}

	public void SendStatusOpen() {
		SendWithCmdID( string.Format("status_open") );
	}

	/// <summary>
	/// The first token is the reply's cmd_id, the second is the command, and the rest are data.
	/// Commands that are not listed are ignored.
	/// </summary>
	public static void DidReceiveLineToDelegate(NoticeGameTCPIPDelegate d, string line)
	{
		if( line == "hello" ) {
			return ;
		}
		
		string[] splits = line.Split ( ' ' ) ;
		string cmd_id = splits[0] ;
		string cmd = splits[1] ;
		string[] data = ChessJSONObject.SubArray<string>(splits, 2, splits.Length-2) ;
		if( cmd == "create_id" ) {
			d.RecvCreateID(cmd_id, data[0], data[1]) ;
		}
		else if( cmd == "telop" ) {
			d.RecvTelop(cmd_id, WWW.UnEscapeURL(data[0]));
		}
		else if( cmd == "users_info" ) {
			// Empty tokens, which can come from doubled spaces, are skipped.
			List<JSONObject> users_info_json = new List<JSONObject>() ;
			for(int i = 0;i < data.Length;i++) {
				if( string.IsNullOrEmpty(data[i]) )
					continue ;
				users_info_json.Add( new JSONObject( WWW.UnEscapeURL(data[i]) ) ) ;
			}
			d.RecvUserInfos(cmd_id, users_info_json) ;
		}
		else if( cmd == "challenge") {
			// Needs at least eight data tokens, and the fourth must parse as an int.
			d.RecvChallenge(cmd_id, data[0], data[1], data[2], int.Parse(data[3]), data[4], data[5], WWW.UnEscapeURL(data[6]), WWW.UnEscapeURL(data[7])) ;
		}
		else if( cmd == "cancel_challenge" ) {
			d.RecvCancelChallenge(cmd_id, data[0], data[1]) ;
		}
		else if( cmd == "reject_challenge" ) {
			// The reason is optional and defaults to "reject".
			string reason = (data.Length > 2)? data[2] : "reject" ;
			d.RecvRejectChallenge(cmd_id, data[0], data[1], reason) ;
		}
		else if( cmd == "game_start" ) {
			d.RecvGameStart(cmd_id, data[0], data[1], data[2]) ;
		}
		else if( cmd == "show_notice" ) {
			
			string message = string.Empty;
			string image_url = string.Empty;
			string action = string.Empty;
			bool auto_hide = false;
			// data[0] is the notice id, and the tokens after it are escaped key/value pairs. For
			// example, [n1, message, Hi, auto_hide, true] gives message "Hi" and auto_hide true.
			// avatar_id sets image_url from UserIcon, and whichever of image_url or avatar_id
			// comes later wins.
			for( int i = 1; i < data.Length; i += 2 ) {
				string key = WWW.UnEscapeURL(data[i]);
				string val = WWW.UnEscapeURL(data[i+1]);

				if( key == "message" ) {
					message = val;
				}
				else if( key == "action" ) {
					action = val;
				}
				else if( key == "image_url" ) {
					image_url = val;
				}
				else if( key == "auto_hide" ) {
					auto_hide = (val == "true");
				}
				else if( key == "avatar_id" ) {
					image_url = WebServerEnvironment.API.UserIcon(val);
				}

			}
			
			d.RecvShowNotice(cmd_id, data[0], message, image_url, action, auto_hide);
		}
		else if( cmd == "hide_notice" ) {
			d.RecvHideNotice(cmd_id, data[0]);
		}
		else if( cmd == "error" ) {
			// The payload is escaped JSON whose "reason" field becomes the error text.
			d.RecvError(cmd_id, new JSONObject( WWW.UnEscapeURL(data[0])) ["reason"].str) ;
		}
		else if( cmd == "alert" ) {
			d.RecvAlert(cmd_id, new JSONObject( WWW.UnEscapeURL(data[0])) ) ;
		}
		else if( cmd == "chat_friend" ) {
			// data[0] is the sender, and the remaining tokens are rejoined with single spaces to
			// rebuild the message.
			d.RecvChatFriend(cmd_id, data[0], string.Join(" ", ChessJSONObject.SubArray(data, 1, data.Length - 1))) ;
		}
	}


	/// <summary>
	/// Returning -1 makes recv in the base pass every line to the delegate.
	/// </summary>
	protected override int ReconnectID(string s)
	{
		return -1;
	}
	
	/// <summary>
	/// Outgoing lines are sent as given, without numbering.
	/// </summary>
	protected override string ConvertRawToSend(string s, int count)
	{
		return s;
	}
}
