// Job (issue 11): the live list and watching a game through LiveController, LiveCell, Paging and WatchGameController, with
// the server stand-in in-process; the two players are ChessGameTCPIP clients with delegates (the engine is one per process).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WebServerEnvironment;
using Xunit;

public class LiveTests
{
	class Player : GameTCPIPDelegate
	{
		public readonly List<string> log = new List<string>();
		readonly ChessGameTCPIP tcpip;
		readonly string session;
		public readonly string id;

		public Player(string name)
		{
			var www = API.SignUp(Host.MakeSecurePath("users/simple_create.json"), name, "device-" + name, "pw");
			Assert.True(EngineHost.RunUntil(() => www.isDone));
			var json = new VelteVia.JSONObject(www.text);
			id = json["id"].str;
			session = WWW.UnEscapeURL(json["query"].str).Substring("session_id=".Length);
			var go = new GameObject(name);
			UnityEngine.Object.DontDestroyOnLoad(go);
			tcpip = go.AddComponent<ChessGameTCPIP>();
			tcpip.Delegate = this;
			tcpip.Initialize("127.0.0.1", (int)new VelteVia.JSONObject(((TextAsset)Resources.Load("current_environment")).text)["tcpip_port"].n);
			tcpip.StartProcess();
		}

		// The game's own RSA sign-in token (WebServerEnvironment.App is internal).
		static string Encrypt(string s) { return (string)typeof(LoginInfo).Assembly.GetType("WebServerEnvironment.App").GetMethod("Encrypt", new[] { typeof(string) }).Invoke(null, new object[] { s }); }

		public void DidReceiveLine(string line)
		{
			log.Add(line);
			if (line.StartsWith("nonce ")) tcpip.Send("register " + Encrypt(line.Substring(6) + session) + " ch_t600:0 connect 1", false);
		}
		public void DidConnect() { }
		public void WillReconnect() { }
		public void DidReconnect() { }
		public void StartConnect() { }
		public void DidDisconnect() { }
		public void DidFailFirstConnect() { }

		public void Move(string move) { tcpip.Send("move " + move + " 0"); }
	}

	static bool Shown(string text) { return EngineHost.RunUntil(() => Commands.Show().Contains(text)); }

	[Fact]
	public void TheLiveListOpensARunningGame_TheWatcherSeesMovesClocksAudienceAndComments_PagesBack_AndTheEnd()
	{
		var server = GameServer.Server.Start();
		try {
			NewUser.SignUp("carol");

			var players = new[] { new Player("alice"), new Player("bob") };
			Assert.True(EngineHost.RunUntil(() => players.All(p => p.log.Any(l => l.EndsWith(" game_start")))));
			var white = players.First(p => p.log.Any(l => l.Contains("user_id w " + p.id + " ")));
			var black = players.First(p => p != white);
			white.Move("e2e4");

			Commands.Run("go live");
			Assert.True(Shown("row 0: btn_live"));
			Assert.Contains("LiveCell(Clone)/White: " + (white == players[0] ? "alice" : "bob"), Commands.Show());
			Assert.Contains("Live/Players: Players ", Commands.Show());

			// The watcher gets the position so far, then each move with both clocks.
			Commands.Run("nth 0 Replay");
			Assert.True(Shown("Audience: 1"));
			Assert.True(Shown("effect LastHand e4"));
			black.Move("e7e5");
			Assert.True(Shown("Watch/Move: 1. e4 e5"));
			Assert.Matches("Front/Time: 09:[0-9]{2}", Commands.Show());
			Commands.Run("tap Previous");
			Assert.True(Shown("page 1 of 2"));
			Assert.Contains("effect LastHand e4", Commands.Show());
			Commands.Run("tap Last");

			// A comment from the popup comes back from the server over the board.
			Commands.Run("tap Comment");
			Assert.True(Shown("CommentCell(Clone)/Text: Good game!"));
			Commands.Run("nth 3 CommentCell(Clone)");
			Assert.True(Shown("Comments/Comment(Clone): Good game!"));

			foreach (var (p, move) in new[] { (white, "d1h5"), (black, "b8c6"), (white, "f1c4"), (black, "g8f6"), (white, "h5f7") }) {
				p.Move(move);
				Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("effect LastHand " + move.Substring(2))));
			}
			Assert.True(Shown("Reason/Label: Checkmate"));
			Commands.Run("back");
			Assert.True(Shown("row 0: btn_replay WhiteRibbon win BlackRibbon lose"));
		} finally {
			server.Stop();
		}
	}
}
