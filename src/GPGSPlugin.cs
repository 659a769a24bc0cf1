/*
 * Connects to Google Play Games through the Android Native Plugin and hands callers the loaded
 * player as a small JSON string. UserInfo pushes a callback onto a stack. If the connection is
 * already up, it answers with the cached id and name. Otherwise it connects, and the chain
 * player_connected, loadPlayer, player_loaded ends in UserInfoCallback, which pops and calls one
 * callback. The id and sns_name fields carry the player between those steps. The other listeners
 * only show native message boxes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VelteVia;

public class GPGSPlugin : SingletonMonoBehaviour<GPGSPlugin>
{
	private const string LEADERBOARD_NAME = "leaderboard_easy";
	private const string LEADERBOARD_ID = "REPLACE_WITH_YOUR_ID";
	
	private string playerLabel = "Player disconnected";
	
	public int score = 100;

	private string id = string.Empty;
	private string sns_name = string.Empty;

	/// <summary>
	/// Callbacks are answered newest first. Each UserInfoCallback call uses up exactly one, and
	/// with none pending it only caches the player.
	/// </summary>
	public Stack<Action<string>> userInfoCallbacks = new Stack<Action<string>>();

	public string GetNameFromJson(VelteVia.JSONObject json)
	{
		return json["name"].str;
	}

	public string GetIDFromJson(VelteVia.JSONObject json)
	{
		return json["id"].str;
	}

	public string GetIconURLFromJson(VelteVia.JSONObject json)
	{
		return string.Empty;
	}

	public string GetSNSName()
	{
		return "google_plus";
	}
	
	void Start () {
		
		Singletone<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
		Singletone<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
		
		Singletone<GooglePlayManager>.instance.addEventListener("achievement_updated", OnAchivmentUpdated);
		Singletone<GooglePlayManager>.instance.addEventListener("player_loaded", OnPlayerInfoLoaded);
		Singletone<GooglePlayManager>.instance.addEventListener("score_submited", OnScoreSubmited);

		
		// If already connected, the player is requested at once instead of waiting for
		// player_connected.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected();
		}

		Singletone<GooglePlayConnection>.instance.start(5);
	}

	public void Authorize(Action<string> callback)
	{
		// Answers synchronously with a fixed granted result; nothing is requested from the
		// service.
		callback ("{\"granted\":\"true\"}");
	}

	public void SetAccountID(string id)
	{
	}

	public void Account(Action<string> callback)
	{
		UserInfo (callback);
	}

	public void UserInfo(Action<string> callback)
	{
		userInfoCallbacks.Push (callback);
		if (IsConnected ()) {
			// The cached id and name are what the last successful load stored, or empty strings if
			// no load has finished yet.
			UserInfoCallback (id,sns_name,true);
		} else {
			Connect ();
		}
	}

	public bool IsAvailable()
	{
		return true;
	}

	private bool IsConnected()
	{
		return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
	}

	private void Connect()
	{
		if (!IsConnected ()) {
			Singletone<GooglePlayConnection>.instance.connect();
		}
	}

	private void Disconnect()
	{
		if (IsConnected ()) {
			Singletone<GooglePlayConnection>.instance.disconnect();
		}
	}

	private void UserInfoCallback(string _id,string _sns_name,bool success)
	{
		string result;
		if (success) {
			id = _id;
			sns_name = _sns_name;
			// Example: id 42 and name Ann give {"id":"42","name":"Ann"}. A failure returns only an
			// error flag and keeps the cached values.
			var json = JSONObject.obj;
			json.AddField("id", id);
			json.AddField("name", sns_name);
			result = json.ToString();
		} else {
			result = "{\"error\":\"true\"}";
		}
		if (userInfoCallbacks.Count > 0) userInfoCallbacks.Pop ().Invoke (result);
	}
	
	private void ShowAchivmentsUI() {
		Singletone<GooglePlayManager>.instance.showAchivmentsUI();
	}
	
	private void ShowLeaderBoardsUI() {
		Singletone<GooglePlayManager>.instance.showLeaderBoardsUI();	
	}
	
	
	
	
	private void OnAchivmentsLoaded(CEvent e) {
		// Removes itself first, so it handles a single load; Start does not register it.
		Singletone<GooglePlayManager>.instance.removeEventListener("achievements_loaded", OnAchivmentsLoaded);
		GooglePlayResult result = e.data as GooglePlayResult;
		
		
		if(result.isSuccess) {
			AndroidNative.showMessage("OnAchivmentsLoaded", "Total Achivments: " + Singletone<GooglePlayManager>.instance.achievements.Count.ToString());
		} else {
			AndroidNative.showMessage("OnAchivmentsLoaded error: ", result.message);
		}
	}
	
	private void OnAchivmentUpdated(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		
		AndroidNative.showMessage("OnAchivmentUpdated ", "Id: " + result.achievementId + "\n status: " + result.message);

	}
	
	
	
	private void OnLeaderBoardsLoaded(CEvent e) {
		Singletone<GooglePlayManager>.instance.removeEventListener("leaderboards_loeaded", OnLeaderBoardsLoaded);
		GooglePlayResult result = e.data as GooglePlayResult;
		
		
		if(result.isSuccess) {
			// A missing leaderboard is reported, and the handler returns before GetScore is called
			// on it.
			if(Singletone<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID) == null) {
				AndroidNative.showMessage("Leader boards loaded", "REPLACE_WITH_YOUR_ID not found in leader boards list");
				return;
			}
			
			
			AndroidNative.showMessage(LEADERBOARD_NAME + "  score", Singletone<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID).GetScore(GPCollectionType.COLLECTION_PUBLIC, GPBoardTimeSpan.TIME_SPAN_ALL_TIME).ToString());
		} else {
			AndroidNative.showMessage("OnLeaderBoardsLoaded error: ", result.message);
		}
	}
	
	private void OnScoreSubmited(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		AndroidNative.showMessage("OnScoreSubmited", result.message);
	}
	
	

	
	private void OnPlayerInfoLoaded(CEvent e) {
		
		
		GooglePlayResult result = e.data as GooglePlayResult;
		
		
		// Both outcomes call UserInfoCallback, so each player_loaded event pops one pending
		// callback, if any.
		if(result.isSuccess) {
			playerLabel = Singletone<GooglePlayManager>.instance.player.name;

			UserInfoCallback (Singletone<GooglePlayManager>.instance.player.id,Singletone<GooglePlayManager>.instance.player.name,true);
			
		} else {
			playerLabel = "error: " + result.message;

			UserInfoCallback (null, null, false);
		}
	}
	
	private void OnPlayerDisconnected() {
		playerLabel = "Player disconnected";
		
	} 
	
	private void OnPlayerConnected() {
	   
		// Loading the player raises player_loaded, which OnPlayerInfoLoaded turns into the pending
		// UserInfo reply.
		Singletone<GooglePlayManager>.instance.loadPlayer();
	}
	
	void OnDestroy() {
		// Each singleton is checked with IsDestroyed before its listeners are removed, so
		// destroyed ones are skipped.
		if(!Singletone<GooglePlayConnection>.IsDestroyed) {
			Singletone<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
			Singletone<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
		}
		
		if(!Singletone<GooglePlayManager>.IsDestroyed) {
			Singletone<GooglePlayManager>.instance.removeEventListener("achievement_updated", OnAchivmentUpdated);
			Singletone<GooglePlayManager>.instance.removeEventListener("player_loaded", OnPlayerInfoLoaded);
			Singletone<GooglePlayManager>.instance.removeEventListener("score_submited", OnScoreSubmited);
		}
	}
}
