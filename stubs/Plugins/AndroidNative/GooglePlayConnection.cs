// Stand-in for the Android Native plug-in's Google Play Games part (connection, manager, results): connect() signs in the local user of this machine; events come in the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }
public enum GPCollectionType { COLLECTION_PUBLIC, COLLECTION_SOCIAL }
public enum GPBoardTimeSpan { TIME_SPAN_DAILY, TIME_SPAN_WEEKLY, TIME_SPAN_ALL_TIME }

public class GooglePlayResult {
	public bool isSuccess;
	public string message;
	public string achievementId;
}

public class GooglePlayerTemplate {
	public string id;
	public string name;
}

public class GPLeaderBoard {
	public long GetScore(GPCollectionType collection, GPBoardTimeSpan timeSpan) {
		return 0;
	}
}

public class GooglePlayConnection : Singletone<GooglePlayConnection> {
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public void start(int clientsToUse) {
	}

	public void connect() {
		state = GPConnectionState.STATE_CONNECTED;
		EngineHost.RunOnMainThread(() => dispatch("player_connected"));
	}

	public void disconnect() {
		state = GPConnectionState.STATE_DISCONNECTED;
		EngineHost.RunOnMainThread(() => dispatch("player_disconnected"));
	}
}

public class GooglePlayManager : Singletone<GooglePlayManager> {
	public GooglePlayerTemplate player;
	public List<string> achievements = new List<string>();

	public void loadPlayer() {
		EngineHost.RunOnMainThread(() => {
			bool connected = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
			if (connected) player = new GooglePlayerTemplate { id = "local-" + Environment.UserName, name = Environment.UserName };
			dispatch("player_loaded", new GooglePlayResult { isSuccess = connected, message = connected ? "ok" : "not connected" });
		});
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {
		return null;
	}

	/// <summary>
	/// Both UI calls show nothing here, where the plug-in opens the Play Games achievements or
	/// leaderboards screen.
	/// </summary>
	public void showAchivmentsUI() {
	}

	public void showLeaderBoardsUI() {
	}
}
