// Job (issue 12): friends and challenges through FriendController, NoticeManager and the Telop; the second user's side
// through the project's client classes (WWW, NoticeGameTCPIP), with the server stand-in in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WebServerEnvironment;
using Xunit;

public class FriendsTests
{
	class Lines : GameTCPIPDelegate
	{
		public List<string> log = new List<string>();
		public void DidReceiveLine(string line) { log.Add(line); }
		public void DidConnect() { log.Add("connect"); }
		public void WillReconnect() { }
		public void DidReconnect() { }
		public void StartConnect() { }
		public void DidDisconnect() { }
		public void DidFailFirstConnect() { }
		public string[] Last(string command) { return log.LastOrDefault(l => l.Contains(" " + command + " "))?.Split(' '); }
	}

	static bool Shown(string text) { return EngineHost.RunUntil(() => Commands.Show().Contains(text)); }

	static VelteVia.JSONObject Get(WWW www)
	{
		Assert.True(EngineHost.RunUntil(() => www.isDone));
		return new VelteVia.JSONObject(www.text);
	}

	[Fact]
	public void RequestAcceptedOnTheFriendsScreen_ChallengeRejectedThenAcceptedInTheTelopStartsAFriendGameForBoth()
	{
		var server = GameServer.Server.Start();
		try {
			NewUser.SignUp("alice");
			string a = LoginInfo.Instance.id;

			// bob (a name that URL escaping changes) signs up, joins the notice server and asks alice to be friends.
			var bob = Get(API.SignUp(Host.MakeSecurePath("users/simple_create.json"), "böb", "device-b", "pw"));
			string b = bob["id"].str, session = WWW.UnEscapeURL(bob["query"].str).Substring("session_id=".Length);
			var lines = new Lines();
			var tcpip = new GameObject("bob").AddComponent<NoticeGameTCPIP>();
			UnityEngine.Object.DontDestroyOnLoad(tcpip.gameObject);
			tcpip.Delegate = lines;
			tcpip.Initialize("127.0.0.1", (int)new VelteVia.JSONObject(((TextAsset)Resources.Load("current_environment")).text)["tcpip_notice_port"].n);
			tcpip.StartProcess();
			Assert.True(EngineHost.RunUntil(() => lines.log.Contains("connect")));
			tcpip.Send("c1 set_user_id " + b);
			Assert.True(EngineHost.RunUntil(() => server.Accounts[a].Notice != null));
			Assert.True(Get(new WWW(Host.MakeSecurePath("/users/send_friend_query?session_id={0}&user_id={1}&friend_query=add&friend_id={2}", new[] { session, b, a })))["result"].b);
			Assert.True(Shown("Telop/Notice/Message: böb sent you a friend request."));

			// alice, told in the Telop, accepts on the friends screen; bob, online, gets her blitz challenge and rejects it.
			Commands.Run("go friends");
			Assert.True(Shown("RequestNum/Text: 1"));
			Commands.Run("tap Requests");
			Commands.Run("tap AcceptButton");
			Assert.True(Shown("FriendList/User(Clone)/Name: böb"));
			// The request notice hides itself after 2 s; challenging first would leave the answer in the hidden strip.
			Assert.True(EngineHost.RunUntil(() => !Commands.Show().Contains("sent you a friend request")));
			// She picks rapid, then blitz before the server has answered the first challenge's id: bob gets blitz alone.
			Commands.Run("tap ChallengingButton");
			Commands.Run("tap Rapid");
			Commands.Run("tap ChallengingButton");
			Commands.Run("tap Blitz");
			Assert.True(EngineHost.RunUntil(() => lines.Last("challenge") != null));
			EngineHost.RunFor(0.5f);
			Assert.Single(lines.log, l => l.Contains(" challenge "));
			var ch = lines.Last("challenge");
			Assert.Equal(new[] { a, "alice", "1500", "ch_f180:2", "Blitz" }, ch.Skip(3).Take(5));
			tcpip.Send("c2 reject_challenge " + ch[2] + " " + a + " ch_f180:2 reject");
			Assert.True(Shown("Telop/Notice/Message: Your challenge has been rejected"));

			// bob challenges to rapid; alice accepts in the Telop: both get game_start, alice's game screen opens on the friend game.
			tcpip.Send("c3 challenge c4 " + a + " ch_t600:0");
			Assert.True(Shown("Telop/Notice/Message: böb (1500) challenges you: Rapid"));
			Commands.Run("tap Accept");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 2 && lines.Last("game_start") != null));
			var start = lines.Last("game_start");
			Assert.Equal(new[] { a, "ch_t600:0" }, start.Skip(3));
			Assert.Equal("ch_t600:0;" + start[2] + ";friend", SceneManager.Instance.GetStringSceneInfoData("game_mode", ""));
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void OpenChatFollowsOnlyItsOwnFriendGoingOfflineOrComingOnline()
	{
		var server = GameServer.Server.Start();
		try {
			NewUser.SignUp("alice");
			string a = LoginInfo.Instance.id;
			// bob and carol ask alice to be friends and she accepts; the chat with bob (the first row) is open.
			var ids = new List<string>();
			foreach (var name in new[] { "bob", "carol" }) {
				var u = Get(API.SignUp(Host.MakeSecurePath("users/simple_create.json"), name, "device-" + name, "pw"));
				ids.Add(u["id"].str);
				string session = WWW.UnEscapeURL(u["query"].str).Substring("session_id=".Length);
				Assert.True(Get(new WWW(Host.MakeSecurePath("/users/send_friend_query?session_id={0}&user_id={1}&friend_query=add&friend_id={2}", new[] { session, ids.Last(), a })))["result"].b);
				Assert.True(Get(new WWW(API.FriendQuerySent("accept", ids.Last())))["result"].b);
			}
			Commands.Run("go friends");
			Assert.True(Shown("User(Clone)/Name: carol"));
			Commands.Run("nth 0 ChatButton");
			Assert.True(Shown("ChatPopup/Wrapper/FriendName: bob"));

			// The notice side: bob comes online and carol goes offline; bob's chat still sends.
			Commands.Run("send Friends SetOnlineFriend " + ids[0]);
			Commands.Run("send Friends SetOfflineFriend " + ids[1]);
			Commands.Run("type Message Hello");
			Commands.Run("tap ChatPopup/Wrapper/Send");
			Assert.Contains("ChatPopup/Wrapper/Log: alice: Hello", Commands.Show());

			// bob goes offline and carol comes online: bob's chat no longer sends.
			Commands.Run("send Friends SetOfflineFriend " + ids[0]);
			Commands.Run("send Friends SetOnlineFriend " + ids[1]);
			Commands.Run("type Message Again");
			Commands.Run("tap ChatPopup/Wrapper/Send");
			Assert.DoesNotContain("alice: Again", Commands.Show());
		} finally {
			server.Stop();
		}
	}
}
