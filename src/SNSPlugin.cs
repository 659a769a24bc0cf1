// An SNS plugin as its callers see it (Facebook, Twitter).
using System;

public interface SNSPlugin
{
	bool IsLogin();
	bool IsAvailable();
	void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback);
	string GetSNSName();
	bool CanGetAccessToken();
	string GetAccessToken();
	void Logout();
}
