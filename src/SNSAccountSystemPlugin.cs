// Sign-in through the OS account system: Authorize and Account answer JSON strings (see SNSPluginUtility).
using System;

public interface SNSAccountSystemPlugin
{
	void Authorize(Action<string> callback);
	void Account(Action<string> callback);
	void SetAccountID(string id);
}
