/*
 * Checks shell pieces with no game server involved. These are the JSONObject parser and printer on
 * the shapes the code uses, a rewarded video whose reward is refused, and the URL navigator
 * reached through a general alert's button. The constructor resets EngineHost for each test
 * instance.
 */
using System;
using System.Collections;
using UnityEngine;
using VelteVia;
using Xunit;

public class ShellTests {
	public ShellTests() {
		EngineHost.Reset();
	}

	[Fact]
	public void JsonReadsAndPrintsTheShapesTheCodeUses() {
		// The input mixes booleans, strings, an integer, a float, an escaped quote, a nested
		// object and null. Keys must come back in input order, and ToString must reproduce the
		// text exactly.
		string text = "{\"result\":true,\"id\":\"u1\",\"yen\":120,\"price\":1.5,\"suggested_names\":[\"a\",\"b\\\"c\"],\"product_data\":{\"product_id\":\"p\"},\"none\":null}";
		var j = new JSONObject(text);
		Assert.True(j["result"].b);
		Assert.Equal("u1", j["id"].str);
		Assert.Equal(120, (int)j["yen"].n);
		Assert.Equal("b\"c", j["suggested_names"].list[1].str);
		ArrayList names = j["suggested_names"].list;
		Assert.Equal("a", ((JSONObject)names[0]).str);
		Assert.Equal("p", j["product_data"]["product_id"].str);
		Assert.Equal(JSONObject.Type.NULL, j["none"].type);
		// A missing key gives null, and a present field converts to true. Text that is not JSON
		// parses as type NULL rather than throwing.
		Assert.Null(j["missing"]);
		Assert.True(j["id"] ? true : false);
		Assert.Equal(new[] { "result", "id", "yen", "price", "suggested_names", "product_data", "none" }, j.keys);
		Assert.Equal(text, j.ToString());
		Assert.Equal(JSONObject.Type.NULL, new JSONObject("Network error").type);

		// obj and arr give new empty containers. The float prints as 1.5, and the empty object
		// inside the array prints as {}.
		var body = JSONObject.obj;
		body.AddField("name", "x y");
		body.AddField("unity", true);
		body.AddField("yen", 1.5f);
		var sns = JSONObject.arr;
		sns.Add(JSONObject.obj);
		body.AddField("sns", sns);
		Assert.Equal("{\"name\":\"x y\",\"unity\":true,\"yen\":1.5,\"sns\":[{}]}", body.ToString());
	}

	[Fact]
	public void AdColonyVideoWhoseRewardTheNetworkRefuses_OnlyTheFailureRuns() {
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", System.IO.Directory.CreateTempSubdirectory().FullName);
		Scenes.Start();
		Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 3));
		// Only this launch's Adverse listens (the plug-in's handlers are static).
		AdColony.OnVideoFinished = null;
		AdColony.OnV4VCResult = null;
		int paid = 0, failed = 0;
		SingletonMonoBehaviour<Adverse>.Instance.ShowAdColonyVideo(() => paid++, () => failed++);
		// Wraps the handler that Adverse installed so every result it passes on reports failure.
		// The expected outcome is the failure callback once and the paid callback never.
		var result = AdColony.OnV4VCResult;
		AdColony.OnV4VCResult = (success, name, amount) => result(false, name, amount);
		EngineHost.RunFor(0.5f);
		Assert.Equal((0, 1), (paid, failed));
	}

	[Fact]
	public void AlertButtonSignsUpThroughTheNavigator_UnknownActionsThrow() {
		// A minimal launch scene whose SceneManager and LoginInfo survive loads, plus an empty
		// scene 1 for sign-up to arrive at.
		EngineHost.RegisterScene(99, "shell-launch", () => {
			var g = new GameObject("launch");
			g.AddComponent<SceneManager>();
			g.AddComponent<LoginInfo>();
			UnityEngine.Object.DontDestroyOnLoad(g);
		});
		EngineHost.RegisterScene(1, "opening", () => { });
		Application.LoadLevel(99);
		EngineHost.Step(0.1f);
		LoginInfo.Instance.DeleteLoginInfo();
		var nav = new ChessToUnityURLNavigator();

		// A non-unity URL returns false. signup_success with only an id throws Exception, and an
		// unknown action throws ArgumentException. None of them logs in.
		Assert.False(nav.LoadToUnityURL("http://127.0.0.1/signup"));
		Assert.Throws<Exception>(() => nav.LoadToUnityURL("unity:signup_success?id=u1"));
		Assert.Throws<ArgumentException>(() => nav.LoadToUnityURL("unity:no_such_action?a=1"));
		Assert.False(LoginInfo.Instance.IsLogin());

		bool closed = false;
		// The second button's action percent-encodes & and = inside its values. Pressing it runs
		// the action through nav, calls the close callback and empties the alert list. It also
		// stores the decoded password and session, then loads scene 1.
		GeneralAlert.Show(new JSONObject("{\"title\":\"Welcome\",\"buttons\":[{\"title\":\"Later\"},{\"title\":\"Go\",\"action\":\"unity:signup_success?id=u1&password=p%26w&session_id=s%3D1&create_user=true\"}]}"), () => closed = true, null, nav);
		Assert.Equal(new[] { "Later", "Go" }, Alert.shown[0].buttons);
		Alert.shown[0].Press(1);
		Assert.True(closed);
		Assert.Empty(Alert.shown);
		Assert.Equal("p&w", LoginInfo.Instance.password);
		Assert.Equal("s=1", LoginInfo.Instance.session);
		Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1, 5));
	}
}
