/*
 * Fills one row of a game list from a game JSON object and handles its taps. SetData writes the
 * game id, time mode, date, result ribbons, and each player's sid, name, rating and avatar.
 * LeftUser, RightUser and Replay later read the stored ids. Index 0 of each per-player array is
 * the white player and index 1 the black player, so each of these arrays needs at least two
 * entries.
 */
using VelteVia;
using UnityEngine;
using WebServerEnvironment;

public class LiveCell : JSONCell
{
	[SerializeField]
	private UITexture[] AvatarTextures;
	[SerializeField]
	private UISprite[] RibbonSprites;
	[SerializeField]
	private UIButton ReplayButton;
	[SerializeField]
	private UILabel[] NameLabels;
	[SerializeField]
	private UILabel[] ValueLabels;
	[SerializeField]
	private UILabel HandLabel;
	[SerializeField]
	private UILabel TimeLabel;
	[SerializeField]
	private UILabel DateLabel;
	/// <summary>
	/// Player sids saved by SetData, white then black, read by LeftUser and RightUser to open that
	/// player's page.
	/// </summary>
	private string[] UserIDs = new string[]
	{
		string.Empty,
		string.Empty
	};
	private static readonly string replayButtonName = "btn_replay";
	private static readonly string liveButtonName = "btn_live";
	private string GameID = string.Empty;
	private float animTime = 0.1f;
	public void LeftUser()
	{
		GameBGM.SoundEffect().PlayOK();
		SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(VelteVia.ChessSceneID.MyPageSceneID(SingletonMonoBehaviour<SceneManager>.Instance), new object[]
		{
			"user_id",
			this.UserIDs[0]
		});
	}
	public void RightUser()
	{
		GameBGM.SoundEffect().PlayOK();
		SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(VelteVia.ChessSceneID.MyPageSceneID(SingletonMonoBehaviour<SceneManager>.Instance), new object[]
		{
			"user_id",
			this.UserIDs[1]
		});
	}
	public void Replay()
	{
		GameBGM.SoundEffect().PlayOK();
		GameModeSwitcher.LoadReplay(this.GameID);
	}
	public override void SetData(JSONObject json)
	{
		this.GameID = json["game_id"].str;
		this.TimeLabel.text = ((!json.HasField("time_mode_display_name")) ? string.Empty : json["time_mode_display_name"].str);
		this.DateLabel.text = json["format_time"].str;
		// While a game is running, the button shows the live sprite and the result ribbons are
		// hidden, though their sprite names are still set below.
		bool running = json["running"].b;
		this.ReplayButton.normalSprite = ((!running) ? LiveCell.replayButtonName : LiveCell.liveButtonName);
		foreach (UISprite ribbon in this.RibbonSprites)
		{
			ribbon.gameObject.SetActive(!running);
		}
		// A draw is shown whenever both win flags are equal, for example white_win false and
		// black_win false.
		bool isDraw = json["white_win"].b == json["black_win"].b;
		if (isDraw)
		{
			foreach (UISprite drawRibbon in this.RibbonSprites)
			{
				drawRibbon.spriteName = "draw";
			}
		}
		else
		{
			this.RibbonSprites[0].spriteName = ((!json["white_win"].b) ? "lose" : "win");
			this.RibbonSprites[1].spriteName = ((!json["black_win"].b) ? "lose" : "win");
		}
		int userIndex = 0;
		JSONObject[] users = new JSONObject[]
		{
			json["white_user"],
			json["black_user"]
		};
		for (int k = 0; k < users.Length; k++)
		{
			JSONObject user = users[k];
			this.UserIDs[userIndex] = user["sid"].str;
			this.NameLabels[userIndex].text = user["format_name"].str;
			this.ValueLabels[userIndex].text = user["format_rating"].str;
			UITexture avatar = this.AvatarTextures[userIndex];
			// avatar is declared inside the loop, so each download callback fades in its own
			// texture; it is faded to 0 first and back to 1 once the image arrives.
			TweenAlpha.Begin(avatar.gameObject, this.animTime, 0f);
			new HTTPWWW().SemafoTag("cell").Cache(true).GetImage(WebServerEnvironment.API.UserIcon(user["sid"].str), delegate(Texture2D texture)
			{
				avatar.mainTexture = texture;
				TweenAlpha.Begin(avatar.gameObject, this.animTime, 1f);
			});
			userIndex++;
		}
	}
}
