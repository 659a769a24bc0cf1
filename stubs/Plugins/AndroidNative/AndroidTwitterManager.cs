// Stand-in for the Android Native plug-in's Twitter manager: signs in the local user of this machine and reports through its events in the next frame.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class TwitterUserInfo {
	public string rawJSON;
}

public class AndroidTwitterManager : Singletone<AndroidTwitterManager> {
	public TwitterUserInfo userInfo;
	bool authenticated;

	public void Init(string consumerKey, string consumerSecret) {
	}

	public void AuthificateUser() {
		authenticated = true;
		EngineHost.RunOnMainThread(() => dispatch("authentication_succeeded"));
	}

	public void LogOut() {
		authenticated = false;
	}

	public void LoadUserData() {
		EngineHost.RunOnMainThread(() => {
			if (!authenticated) {
				dispatch("user_data_failed_to_load");
				return;
			}
			userInfo = new TwitterUserInfo { rawJSON = JsonSerializer.Serialize(new Dictionary<string, string> {
				{ "id_str", "local-" + Environment.UserName }, { "screen_name", Environment.UserName }, { "profile_image_url_https", "" } }) };
			dispatch("user_data_loaded");
		});
	}
}
