// Job (issues 7 and 10): users signed up through the URL navigator, paired by the game server stand-in (in-process);
// the other side of the game screen is a ChessGameTCPIP client with a delegate (the engine is one per process).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using VelteVia;
using WebServerEnvironment;
using Xunit;

public class OnlineMatchTests : IDisposable
{
	readonly GameServer.Server server;

	public OnlineMatchTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		server = GameServer.Server.Start();
		EngineHost.Reset();
		Scenes.Start();
	}

	public void Dispose() { server.Stop(); }

	static bool Shown(string text) { return EngineHost.RunUntil(() => Commands.Show().Contains(text)); }

	// The sign-up page's link, run by the navigator; the new session answers users/config.
	static (string, string) SignUp(string name)
	{
		var before = LoginInfo.Instance.IsLogin() ? LoginInfo.Instance.id : null;
		new ChessToUnityURLNavigator().LoadToUnityURL("unity:simple_signin?callback_url=" + WWW.EscapeURL(Host.MakeSecurePath("users/simple_create.json"))
			+ "&name=" + name + "&uuid=device-" + name + "&password=pw");
		Assert.True(EngineHost.RunUntil(() => LoginInfo.Instance.IsLogin() && LoginInfo.Instance.id != before && EngineHost.CurrentSceneId == 1));
		JSONObject config = null;
		new HTTPWWW().SimpleJSONGetURL(API.Config(), j => config = j);
		Assert.True(EngineHost.RunUntil(() => config != null));
		Assert.True(config["show_effect"].b);
		return (LoginInfo.Instance.id, LoginInfo.Instance.session);
	}

	[Fact]
	public void BlitzOnTheGameScreenAgainstAClientToMate_ThenTheDailyLimit()
	{
		var (b, bs) = SignUp("bob");
		var (alice, _) = SignUp("alice");

		// Blitz from the home screen's quick action: the waiting screen, and cancel goes back.
		Commands.Run("send SceneManager iOSQuickActions 3");
		Assert.True(Shown("Waiting/Cancel [button]"));
		Commands.Run("tap Cancel");
		Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));

		Commands.Run("send SceneManager iOSQuickActions 3");
		var bob = new GameClient(b, bs, "ch_f180:2");
		Assert.True(bob.Got(" game_start"));
		Assert.True(Shown("Front/Name: alice") && Shown("Back/Name: bob") && Shown("Back/Rating: 1500") && Shown("Front/WinRate: .000") && Shown("Time: 03:00") && Shown("Number(Clone)/Label: a"));
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameUIController>().BackSideUserData.avatar != null));

		// Scholar's mate by whoever is white; bob offers a draw, alice declines; a template chat; alice's line drops once.
		// alice's device writes a decimal comma; the clocks' seconds go both ways as plain numbers.
		bool aliceWhite = !bob.White();
		var culture = CultureInfo.CurrentCulture;
		var moves = new[] { "e2e4", "e7e5", "f1c4", "b8c6", "d1h5", "g8f6", "h5f7" };
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		for (int i = 0; i < moves.Length; i++) {
			if (aliceWhite == (i % 2 == 0)) {
				Commands.Run("move " + moves[i]);
				Assert.True(bob.Got(" move " + moves[i] + " "));
				Assert.DoesNotMatch(@"Time: (0[4-9]|[1-9]\d)", Commands.Show());
			} else {
				bob.tcpip.Send("move " + moves[i] + " 170", true);
				Assert.True(Shown("effect LastHand " + moves[i].Substring(2)));
			}
			if (i == 2) {
				bob.tcpip.Send("drawoffer_request", true);
				Assert.True(Shown("DrawOffered/Decline [button]"));
				Commands.Run("tap Decline");
				Assert.True(bob.Got(" drawoffer_response decline"));
				Commands.Run("tap Front/Avatar");
				Assert.True(Shown("ChatCell(Clone)/Text: Hello!"));
				Commands.Run("tap ChatCell(Clone)");
				Assert.True(Shown("Front/Chat/Text: Hello!") && bob.Got(" chat " + (aliceWhite ? "w" : "b") + " Hello!"));
			}
			if (i == 3) server.Games.Matches.Last().Seats.First(s => s.User.Id == alice).Conn.Close();
		}
		CultureInfo.CurrentCulture = culture;
		Assert.True(bob.Got(" game_end white checkmate"));
		Assert.True(Shown("Reason/Label: Checkmate") && Shown("Front/RatingDiff: " + (aliceWhite ? "+16" : "-16")));

		// Play again, past the daily number of games: the video ad plays, its reward reaches the server, and alice is paired again.
		server.Accounts[alice].GamesToday = 99;
		Assert.True(Shown("PlayAgain [button]"));
		Commands.Run("tap PlayAgain");
		bob = new GameClient(b, bs, "ch_f180:2");
		Assert.True(bob.Got(" game_start") && server.Accounts[alice].Premium > DateTime.UtcNow);
	}
}
