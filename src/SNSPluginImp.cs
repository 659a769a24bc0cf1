// The per-platform engine behind an SNS plugin (login, profile, access token).
using System;

public interface SNSPluginImp
{
	void Login(Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback);
	void Logout();
	bool IsLogin();
	bool IsAvailable();
	bool CanGetAccessToken();
	string GetAccessToken();
	void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback);
	string GetSNSName();
}
