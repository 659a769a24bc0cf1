// One SNS profile of the signed-in user.
public interface SNSUserData
{
	string GetSNSName();
	string GetID();
	string GetName();
	string GetIconURL();
}
