/*
 * Tests the settings screen and the web pages it opens, using an in-process game server per test
 * instance, stopped in Dispose, and a newly signed-up user. Go runs a command, waits up to 10 for
 * the given scene id, then runs a further tenth so the screen settles. Until fails the test if its
 * condition never holds within 10.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SettingsTests : IDisposable {
	/// <summary>
	/// Field initializers run before the constructor body, so the server is already up when sign-up
	/// runs.
	/// </summary>
	readonly GameServer.Server server = GameServer.Server.Start();

	public SettingsTests() {
		NewUser.SignUp("Alice");
	}

	public void Dispose() {
		server.Stop();
	}

	static void Until(Func<bool> done) {
		Assert.True(EngineHost.RunUntil(done, 10));
	}

	static void Go(string line, int scene) {
		Commands.Run(line);
		Until(() => EngineHost.CurrentSceneId == scene);
		EngineHost.RunFor(0.1f);
	}

	static bool Shows(string text) {
		return Commands.Show().Contains(text);
	}

	[Fact]
	public void SwitchAndNumberAreKeptForTheNextVisit_MusicComesBack_MismatchedPasswordIsRefused_LogoutEndsTheSession() {
		Go("go settings", 5);
		Until(() => Shows("show_effect/On: on"));
		Commands.Run("tap show_effect");
		Commands.Run("tap bgm");
		Assert.False(ChessPlayerPrefs.GetShowEffect());
		Assert.False(GameBGM.SoundOn);
		EngineHost.RunUntil(() => false, 0.5f); // half a second of real time: the switches' config reaches the server first
		Commands.Run("type rating_range 350");
		EngineHost.RunUntil(() => false, 0.5f);
		// Leaving and reopening settings checks that both switches and the typed number were kept,
		// reloading as off, off and 350.
		Go("back", 1);
		Go("go settings", 5);
		Until(() => Shows("show_effect/Off: off"));
		Assert.True(Shows("bgm/Off: off"));
		Until(() => Shows("rating_range [input] 350"));
		Commands.Run("tap bgm"); // on again: the opening music stopped on the first visit plays
		Assert.True(GameBGM.GetComponent().IsPlaying());

		Commands.Run("type Email alice@example.com");
		Commands.Run("type Password secret1");
		// A mismatched confirmation is refused with an alert. Once it is dismissed and the fields
		// match, the stored password changes after the server answers.
		Commands.Run("type ConfirmPassword secret2");
		Commands.Run("tap SettingAccount");
		Assert.Equal("'Confirm password' and 'Password' do not match.", Alert.shown.Last().message);
		Commands.Run("alert 0");
		Commands.Run("type ConfirmPassword secret1");
		Commands.Run("tap SettingAccount");
		Until(() => LoginInfo.Instance.password == "secret1");
		Commands.Run("alert 0");

		string session = LoginInfo.Instance.session;
		// Logout asks for confirmation. Pressing the first button returns to scene 3, and the
		// server drops the old session too.
		Commands.Run("tap Logout");
		Go("alert 0", 3);
		Assert.False(LoginInfo.Instance.IsLogin());
		Assert.False(server.Sessions.ContainsKey(session));
	}

	[Fact]
	public void WebPageRunsTheUnityActions_AndOutlivesAnUnknownOne() {
		Go("go settings", 5);
		Go("tap ClickHelp", 9);
		Assert.Equal(WebServerEnvironment.Page.Help(), WebViewObject.Current.Url);
		var web = WebViewObject.Current;
		// Both actions answer through JavaScript in the web view. The percent-encoded apostrophe
		// reaches the alert string escaped, and the purchase also ends in an alert call.
		Commands.Run("url unity:alert?message=It%27s");
		Commands.Run("url unity:purchase?product_id=caissa.pack10");
		Until(() => web.EvaluatedJS.Count == 2);
		Assert.Equal("window.alert('It\\'s')", web.EvaluatedJS[0]);
		Assert.StartsWith("window.alert(", web.EvaluatedJS[1]);

		// An unknown action and an alert with no message must not stop the page. The mypage, back,
		// close, term and logout links that follow must still change scenes.
		Commands.Run("url unity:dance");
		Commands.Run("url unity:alert");
		Go("url unity:mypage?user_id=" + LoginInfo.Instance.id, 4);
		Go("url unity:back", 9);
		Go("url unity:close", 5);
		Go("tap ClickTerm", 9);
		Go("url unity:logout", 3);
		Assert.False(LoginInfo.Instance.IsLogin());
	}
}
