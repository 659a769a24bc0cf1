/*
 * Gives each social-network singleton one common surface. Every public call is forwarded to the
 * SNSPluginImp that subclasses return from Plugin(). Login state decides whether Login and
 * UserInfo go straight through or log in first. A companion component takes replies by method name
 * and hands each JSON string to the matching delegate field.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using VelteVia;

public class SNSPluginMonoBehaviour<T> : SingletonMonoBehaviour<T> where T: SNSPluginMonoBehaviour<T>, SNSPlugin {
	protected virtual SNSPluginImp Plugin() {
		return null;
	}
	public bool IsLogin() {
		return Plugin().IsLogin();
	}
	public bool IsAvailable() {
		return Plugin().IsAvailable();
	}
	public bool CanGetAccessToken() {
		return Plugin().CanGetAccessToken();
	}
	public string GetAccessToken() {
		return Plugin().GetAccessToken();
	}

	/// <summary>
	/// When already logged in, this reports success at once with an empty string, and the plugin's
	/// Login is never called.
	/// </summary>
	public void Login(Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback) {
		if(IsLogin()) {
			successCallback(string.Empty);
			return;
		}
		Plugin().Login(successCallback, failureCallback, cancelCallback);
	}
	public void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback) {
		SNSPluginImp sns = Plugin();
		if (IsLogin()) {
			sns.UserInfo(userdataCallback, errorCallback);
			return;
		}
		// When not logged in, it logs in first and asks for user data only from the success
		// callback; failure and cancel both go to errorCallback.
		sns.Login((string str) => {
			sns.UserInfo(userdataCallback, errorCallback);
		},
		errorCallback, 
		errorCallback);
	}
	public void Logout() {
		FB.LogOut();
		Plugin().Logout();
	}
	public string GetSNSName() {
		return Plugin().GetSNSName();
	}
}

public class SNSPluginCallbackMonobehaviour : MonoBehaviour {
	public Action<string> fbUserInfoCallback;
	public Action<string> fbGetAccountDataCallback;
	public Action<string> fbGetGrantedCallback;

	public Action<string> twUserInfoCallback;
	public Action<string> twGetAccountDataCallback;
	public Action<string> twGetGrantedCallback;

	public static SNSPluginCallbackMonobehaviour CreateCallbackObject(string name, GameObject parent) {
		GameObject result = new GameObject (name);
		result.transform.parent = parent.transform;
		return result.AddComponent<SNSPluginCallbackMonobehaviour> ();
	}

	/// <summary>
	/// No code here calls the CallFrom methods; as private methods they are reached by name-based
	/// messaging. The matching delegate must be assigned before a message arrives, or the call
	/// throws.
	/// </summary>
	void CallFromFBGetGranted(string jsonString) {
		fbGetGrantedCallback (jsonString);
	}

	void CallFromFBGetAccountData(string jsonString) {
		fbGetAccountDataCallback(jsonString);
	}

	void CallFromFBUserInfo(string jsonString) {
		fbUserInfoCallback (jsonString);
	}

	void CallFromTWGetGranted(string jsonString) {
		twGetGrantedCallback(jsonString);
	}

	void CallFromTWGetAccountData(string jsonString) {
		twGetAccountDataCallback (jsonString);
	}

	void CallFromTWUserInfo(string jsonString) {
		twUserInfoCallback (jsonString);
	}
}
