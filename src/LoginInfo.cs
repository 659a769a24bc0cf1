/*
 * The device user's server credentials (id, password, session), kept in PlayerPrefs so that they
 * survive a restart. Lives in the launch scene and is kept across scenes.
 */
using UnityEngine;
using VelteVia;

public class LoginInfo : SingletonMonoBehaviour<LoginInfo>
{
	public string id { get { return PlayerPrefs.GetString("login_id", string.Empty); } }
	public string password { get { return PlayerPrefs.GetString("login_password", string.Empty); } }
	public string session { get { return PlayerPrefs.GetString("login_session", string.Empty); } }

	protected override void AfterAwake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public bool IsLogin()
	{
		return !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(session);
	}

	public void SaveLoginInfo(string id, string password, string session)
	{
		PlayerPrefs.SetString("login_id", id);
		PlayerPrefs.SetString("login_session", session);
		SavePassword(password);
	}

	public void SavePassword(string password)
	{
		PlayerPrefs.SetString("login_password", password);
		PlayerPrefs.Save();
	}

	public void DeleteLoginInfo()
	{
		PlayerPrefs.DeleteKey("login_id");
		PlayerPrefs.DeleteKey("login_password");
		PlayerPrefs.DeleteKey("login_session");
		PlayerPrefs.Save();
	}
}
