/*
 * Shows and edits the player's settings, which are mirrored to the server. Awake blanks every
 * switch and the board tabs. Start fetches the server config and fills the switches and number
 * inputs matched by tag. Each later user change saves locally where needed and posts the full
 * config with UpdateConfig, while sound and board settings are restored from local player prefs.
 * The screen also changes the account password, runs a two-step logout and opens help pages.
 */
using VelteVia;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebServerEnvironment;

public class SettingController : MonoBehaviour
{
	[SerializeField]
	private SwitchButton BGMSwitch;
	[SerializeField]
	private SwitchButton SESwitch;
	[SerializeField]
	private SwitchButton[] SwitchButtons;
	[SerializeField]
	private UIInput[] Inputs;
	/// <summary>
	/// Config keys for Inputs, matched by position: inputTags[i] belongs to Inputs[i], so both
	/// arrays must keep the same order.
	/// </summary>
	[SerializeField]
	private string[] inputTags;
	[SerializeField]
	private UIInput EmailInput;
	[SerializeField]
	private UIInput PasswordInput;
	[SerializeField]
	private UIInput ConfirmPasswordInput;
	[SerializeField]
	private SpriteTab BaordSpriteTabs;
	private void Awake()
	{
		foreach (SwitchButton switchButton in this.SwitchButtons)
		{
			// Turning off canFirstEvent stops each switch from firing its own start event, so
			// nothing is shown or sent until the server config sets the real state.
			switchButton.canFirstEvent = false;
			switchButton.Dehighlight();
		}
		this.BaordSpriteTabs.DehighlightTab();
		WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("setting");
		GoogleAnalyticsV3.getInstance().LogScreen("setting");
		ChessBGM.PlayOpening(SingletonMonoBehaviour<GameBGM>.Instance);
	}
	private void Start()
	{
		SingletonMonoBehaviour<NoticeManager>.Instance.SetState("opening");
		new HTTPWWW().SimpleGetURL(WebServerEnvironment.API.Config(), delegate(WWW www)
		{
			JSONObject json = new JSONObject(www.text);
			foreach (string key in json.keys)
			{
				// bgm, se and board_type are skipped here because they are restored below from
				// local prefs.
				if (key != "bgm" && key != "se" && key != "board_type")
				{
					this.SetConfigValue(json, key);
				}
			}
			if (json.HasField("email"))
			{
				this.EmailInput.value = json["email"].str;
			}
			// The saved login password is shown only when the server reports that the account is
			// not on its default password.
			if (json.HasField("default_password") && !json["default_password"].b)
			{
				this.PasswordInput.value = SingletonMonoBehaviour<LoginInfo>.Instance.password;
				this.ConfirmPasswordInput.value = SingletonMonoBehaviour<LoginInfo>.Instance.password;
			}
			// Passing onStart true makes the sound switch handlers return early, so restoring
			// these values neither replays music nor posts the config back.
			this.BGMSwitch.SetOn(GameBGM.LoadPlayerPrefs(), true);
			this.SESwitch.SetOn(GameSoundEffect.LoadPlayerPrefs(), true);
			int index = PlayerPrefs.GetInt("board_type", 0);
			this.BaordSpriteTabs.HighlightTab(index);
		});
	}
	private SwitchButton GetSwitchButton(string tag)
	{
		return System.Array.Find<SwitchButton>(this.SwitchButtons, (SwitchButton s) => s.tag == tag);
	}
	private UIInput GetInput(string tag)
	{
		int index = System.Array.FindIndex<string>(this.inputTags, (string t) => t == tag);
		return (index != -1) ? this.Inputs[index] : null;
	}
	/// <summary>
	/// Reads a setting for upload: a switch gives true or false, an input gives its text,
	/// board_type gives the selected tab index as a string, and any other key gives an empty
	/// string.
	/// </summary>
	private string GetConfigStringValue(string k)
	{
		SwitchButton switchButton = this.GetSwitchButton(k);
		if (switchButton != null)
		{
			return switchButton.On() ? "true" : "false";
		}
		UIInput input = this.GetInput(k);
		if (input != null)
		{
			return input.text;
		}
		return (k != "board_type") ? string.Empty : ("" + this.BaordSpriteTabs.GetIndex());
	}
	private void SetConfigValue(JSONObject j, string k)
	{
		SwitchButton switchButton = this.GetSwitchButton(k);
		if (switchButton != null)
		{
			// onStart true keeps the switch handlers from posting the config while it is being
			// restored.
			switchButton.SetOn(j[k].b, true);
			return;
		}
		UIInput input = this.GetInput(k);
		if (input != null)
		{
			// Numeric values are cast to int, so 30.7 from the server shows as 30.
			input.text = "" + (int)j[k].n;
			return;
		}
		if (k == "board_type")
		{
			this.BaordSpriteTabs.HighlightTab((int)j[k].n);
		}
	}
	public void SettingAccount()
	{
		string password = this.PasswordInput.value;
		string confirmPassword = this.ConfirmPasswordInput.value;
		string email = this.EmailInput.value;
		if (password != confirmPassword)
		{
			new Alert().Show("Password Settings", "'Confirm password' and 'Password' do not match.", new string[]
			{
				"OK"
			}, delegate(int i)
			{
			}, string.Empty);
		}
		else
		{
			new HTTPWWW().SimpleGetURL(WebServerEnvironment.API.LoginConfig(email, password), delegate(WWW www)
			{
				JSONObject response = new JSONObject(www.text);
				if (response["result"].b)
				{
					SingletonMonoBehaviour<LoginInfo>.Instance.SavePassword(password);
					new Alert().Show("Password Settings", "Success", new string[]
					{
						"OK"
					}, delegate(int i)
					{
					}, string.Empty);
				}
				else
				{
					new Alert().Show("Password Settings", response["reason"].str, new string[]
					{
						"OK"
					}, delegate(int i)
					{
					}, string.Empty);
				}
			});
		}
	}
	/// <summary>
	/// Logs out after confirmation in two requests. CanLogout must return a true result before
	/// Logout is called. Only a second true result clears login info, logs out the social plugins
	/// and loads the sign-up scene. A false result at either step shows its reason.
	/// </summary>
	public void Logout()
	{
		new Alert().Show("Confirm", "Are you sure you want to log out?", new string[]
		{
			"Logout",
			"Cancel"
		}, delegate(int _i)
		{
			// Button 0 is Logout; Cancel and any other index do nothing.
			if (_i == 0)
			{
				new HTTPWWW().SimpleGetURL(WebServerEnvironment.API.CanLogout(), delegate(WWW www)
				{
					JSONObject response = new JSONObject(www.text);
					if (response["result"].b)
					{
						new HTTPWWW().SimpleGetURL(WebServerEnvironment.API.Logout(), delegate(WWW _www)
						{
							JSONObject logoutResponse = new JSONObject(_www.text);
							if (logoutResponse["result"].b)
							{
								SingletonMonoBehaviour<LoginInfo>.Instance.DeleteLoginInfo();
								SingletonMonoBehaviour<FacebookPlugin>.Instance.Logout();
								SingletonMonoBehaviour<TwitterPlugin>.Instance.Logout();
								SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(VelteVia.ChessSceneID.SignUpSceneID(SingletonMonoBehaviour<SceneManager>.Instance));
							}
							else
							{
								new Alert().Show("Logout", logoutResponse["reason"].str, new string[]
								{
									"OK"
								}, delegate(int i)
								{
								}, string.Empty);
							}
						});
					}
					else
					{
						new Alert().Show("Logout", response["reason"].str, new string[]
						{
							"OK"
						}, delegate(int i)
						{
						}, string.Empty);
					}
				});
			}
		}, string.Empty);
	}
	/// <summary>
	/// Every key sent by UpdateConfig: switch tags, then input tags, then board_type; a repeated
	/// key simply overwrites the same dictionary entry.
	/// </summary>
	private string[] GetAllTags()
	{
		List<string> list = new List<string>();
		foreach (SwitchButton switchButton in this.SwitchButtons)
		{
			list.Add(switchButton.tag);
		}
		foreach (string item in this.inputTags)
		{
			list.Add(item);
		}
		list.Add("board_type");
		return list.ToArray();
	}
	public void UpdateConfig()
	{
		Dictionary<string, string> config = new Dictionary<string, string>();
		foreach (string tag in this.GetAllTags())
		{
			config[tag] = this.GetConfigStringValue(tag);
		}
		// The whole config is sent on every change, and the reply is ignored.
		new HTTPWWW().SimpleJSONGetURL(WebServerEnvironment.API.UpdateConfig(config), delegate(JSONObject j)
		{
		});
	}
	public void OnSwitch(bool on, bool onStart, SwitchButton s)
	{
		// The effect preference is stored even for start events, since it is local; only user
		// changes are uploaded.
		if (s.tag == "show_effect")
		{
			ChessPlayerPrefs.SetShowEffect(on);
		}
		if (onStart)
		{
			return;
		}
		this.UpdateConfig();
	}
	public void OnSwitchBGM(bool on, bool onStart, SwitchButton s)
	{
		if (onStart)
		{
			return;
		}
		GameBGM.SetPlayerPrefs(on);
		if (on)
		{
			ChessBGM.PlayOpening(SingletonMonoBehaviour<GameBGM>.Instance);
		}
		else
		{
			SingletonMonoBehaviour<GameBGM>.Instance.StopMusic();
		}
		this.UpdateConfig();
	}
	public void OnSwitchSE(bool on, bool onStart, SwitchButton s)
	{
		if (onStart)
		{
			return;
		}
		GameSoundEffect.SetPlayerPrefs(on);
		if (!onStart && on)
		{
			GameBGM.SoundEffect().PlayOK();
		}
		this.UpdateConfig();
	}
	public void Back()
	{
		GameBGM.SoundEffect().PlayCancel();
		SingletonMonoBehaviour<SceneManager>.Instance.LoadOldScene();
	}
	private void SetBoard(int index)
	{
		GameBGM.SoundEffect().PlayOK();
		// The board choice is kept in player prefs, which Start reads back to select the tab.
		PlayerPrefs.SetInt("board_type", index);
		this.UpdateConfig();
	}
	public void ClickTerm()
	{
		GameBGM.SoundEffect().PlayOK();
		ChessPage.OpenTrivialURL(Page.Service());
	}
	public void ClickPrivacy()
	{
		GameBGM.SoundEffect().PlayOK();
		ChessPage.OpenTrivialURL(Page.PrivacyPolicy());
	}
	public void ClickCommercial()
	{
		GameBGM.SoundEffect().PlayOK();
		ChessPage.OpenTrivialURL(Page.Commercial());
	}
	public void ClickHelp()
	{
		GameBGM.SoundEffect().PlayOK();
		ChessPage.OpenTrivialURL(Page.Help());
	}
	public void ClickContactUs()
	{
		GameBGM.SoundEffect().PlayOK();
		ChessPage.OpenTrivialURL(Page.ContactUs());
	}
	public void OnBoardCollectionTabChange(int index, bool first)
	{
		// Events flagged first are ignored, so only later tab changes save the board and upload
		// the config.
		if (first)
		{
			return;
		}
		GameBGM.SoundEffect().PlayOK();
		this.SetBoard(index);
	}
	private void Update()
	{
		BackManager.sharedInstance.BackInUpdate(delegate
		{
			this.Back();
		});
	}
}
