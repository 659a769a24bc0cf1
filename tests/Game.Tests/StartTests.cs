// Job (issue 8): start the game, sign up, and move between screens, through the example's scene builders;
// (issue 20) a taken name's answer, another user's My Page and its extern, SNS and store links.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SignUpIsKeptAcrossARestart_ATakenNameIsAnswered_AndMyPageRunsItsLinks()
	{
		var server = GameServer.Server.Start();
		try {
			// SignUpLink resets the host and starts the app, which lands on scene 3. Following the
			// link with no name added gets an error alert in the web view.
			var link = NewUser.SignUpLink();
			Assert.Equal(3, EngineHost.CurrentSceneId);
			Commands.Run(link);
			Assert.True(EngineHost.RunUntil(() => WebViewObject.Current.EvaluatedJS.Count > 0));
			Assert.StartsWith("window.alert('error", WebViewObject.Current.EvaluatedJS[0]);
			Commands.Run(link + "alice");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
			var alice = LoginInfo.Instance.id;

			// Restarts without clearing PlayerPrefs, so the stored login goes straight to scene 1.
			EngineHost.Reset();
			Scenes.Start();
			EngineHost.RunFor(0.5f);
			Assert.Equal(1, EngineHost.CurrentSceneId);
			Commands.Run("go mypage");
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("alice Rating")));

			// The changed uuid makes the server see a second device. Reusing the first name gets
			// suggested names through reinput_name, while a free name signs in.
			link = NewUser.SignUpLink().Replace("uuid=", "uuid=2"); // another device (App keeps its uuid for the process)
			Commands.Run(link + "alice");
			Assert.True(EngineHost.RunUntil(() => WebViewObject.Current.EvaluatedJS.Contains("reinput_name({\"sns\":false,\"suggested_names\":[\"alice2\",\"alice3\"]})")));
			Commands.Run(link + "bob");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
			Commands.Run("go mypage user_id=" + alice);
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("alice Rating")));
			var web = WebViewObject.Current;
			Commands.Run("url unity:extern?url=http%3A%2F%2Fexample.org%2F");
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("[open] http://example.org/")));
			// The facebook_user_info link is taken from the page's own text. It and the store
			// request must each answer through one JavaScript call on the same web view, so the
			// count reaches 2.
			Commands.Run("url " + web.Text.Split('"').First(l => l.StartsWith("unity:facebook_user_info")));
			Commands.Run("url unity:store?product_info=" + Uri.EscapeDataString("{\"product_ids\":[\"caissa.pack10\"],\"callback_url\":\"products\"}"));
			Assert.True(EngineHost.RunUntil(() => web.EvaluatedJS.Count == 2));
			Assert.Contains("sns_user_info_success()", web.EvaluatedJS);
			Assert.Contains(web.EvaluatedJS, js => js.StartsWith("products([{"));
			Commands.Run("back");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
		} finally {
			server.Stop();
		}
	}
}
