// Job (issue 8): start the game, sign up, and move between screens, through the example's scene builders.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SignUpIsKeptAcrossARestartAndGoAndBackMoveBetweenScreens()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		var server = GameServer.Server.Start();
		try {
			EngineHost.Reset();
			Scenes.Start();
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("unity:simple_signin")));
			Assert.Equal(3, EngineHost.CurrentSceneId);
			var link = Regex.Match(Commands.Show(), @"unity:simple_signin\S+").Value;
			Commands.Run("url " + link);
			Assert.True(EngineHost.RunUntil(() => WebViewObject.Current.EvaluatedJS.Count > 0));
			Assert.StartsWith("window.alert('error", WebViewObject.Current.EvaluatedJS[0]);
			Commands.Run("url " + link + "alice");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));

			EngineHost.Reset();
			Scenes.Start();
			EngineHost.RunFor(0.5f);
			Assert.Equal(1, EngineHost.CurrentSceneId);
			Commands.Run("go mypage");
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("alice Rating")));
			Commands.Run("back");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
		} finally {
			server.Stop();
		}
	}
}
