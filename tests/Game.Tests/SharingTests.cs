using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharingTests
{
	[Fact]
	public void MailOfAFinishedGameHoldsItsLinkHeaderAndMoves_TwitterSharesIt()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		EngineHost.Reset();
		Scenes.Start();
		Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 3));
		Assert.Equal("", Commands.Run("go game Mode=3"));
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<TestGameController>() != null));
		EngineHost.RunFor(1);
		foreach (var move in new[] { "f2f3", "e7e5", "g2g4", "d8h4" }) {
			Commands.Run("move " + move);
			EngineHost.RunFor(0.3f);
		}
		EngineHost.Opened.Clear();
		UnityEngine.Object.FindObjectOfType<TestGameController>().ClickMail();
		Assert.Equal("mailto:?subject=CHESS%20IXVORIO&body=" + Uri.EscapeDataString("; " + WebServerEnvironment.Host.MakeSecurePath("m") + "?game_id=\n\n[Site \"CHESS IXVORIO\"]\n"
			+ "[Date \"\"]\n[White \"\"]\n[Black \"\"]\n[Result \"0-1\"]\n\n 1. f3 e5  2. g4 Qh4# 0-1 \n\n"), EngineHost.Opened.Single());
		UnityEngine.Object.FindObjectOfType<GameUIController>().ClickResultTwitter();
		Assert.StartsWith("intent com.twitter.android text/plain", EngineHost.Opened.Last());
	}
}
