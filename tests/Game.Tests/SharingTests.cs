/*
 * Plays a short test-mode game to mate and checks what each share path hands to EngineHost.Opened.
 * Mail gives a mailto link whose body holds the game link, a PGN header block and the moves.
 * Twitter gives an Android intent built from a message set by hand. In watch mode, Facebook shares
 * a message that has no link.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharingTests
{
	[Fact]
	public void MailOfAFinishedGameHoldsItsLinkHeaderAndMoves_TwitterOpensTheShareIntentWithTheGamesMessage_FacebookSharesWithoutALink()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		EngineHost.Reset();
		Scenes.Start();
		Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 3));
		Assert.Equal("", Commands.Run("go game Mode=3"));
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<TestGameController>() != null));
		EngineHost.RunFor(1);
		// These four moves end in mate by black, so the header's Result is 0-1 and the last move
		// is written Qh4#.
		foreach (var move in new[] { "f2f3", "e7e5", "g2g4", "d8h4" }) {
			Commands.Run("move " + move);
			EngineHost.RunFor(0.3f);
		}
		// Cleared so that Single sees only the mail link.
		EngineHost.Opened.Clear();
		UnityEngine.Object.FindObjectOfType<TestGameController>().ClickMail();
		Assert.Equal("mailto:?subject=CHESS%20IXVORIO&body=" + Uri.EscapeDataString("; " + WebServerEnvironment.Host.MakeSecurePath("m") + "?game_id=\n\n[Site \"CHESS IXVORIO\"]\n"
			+ "[Date \"\"]\n[White \"\"]\n[Black \"\"]\n[Result \"0-1\"]\n\n 1. f3 e5  2. g4 Qh4# 0-1 \n\n"), EngineHost.Opened.Single());
		// Android: Twitter opens the share intent with the game's message and link (an online game sets them as it ends).
		WebServerEnvironment.TwitterFacebook.SetMessage("7", new GameUser { name = "fay" }, new GameUser { name = "gus" });
		// The message set just above, with game id 7 and two user names, becomes the intent text:
		// the names joined by " vs " followed by the link ending in game_id=7.
		UnityEngine.Object.FindObjectOfType<GameUIController>().ClickResultTwitter();
		Assert.Equal("intent com.twitter.android text/plain android.intent.extra.TEXT=fay vs gus\n" + WebServerEnvironment.Host.MakeSecurePath("m") + "?game_id=7\n",
			EngineHost.Opened.Last());
		// Watching: a Facebook message without a link is shared without one.
		Commands.Run("go game Mode=2");
		Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("SNS [button]")));
		Commands.Run("tap SNS");
		// The message is set after the popup opens and before its Facebook button is pressed. The
		// share must appear within 5.
		FacebookButton.SetMessage("Checkmate");
		Commands.Run("tap SNSPopup/FacebookButton");
		Assert.True(EngineHost.RunUntil(() => EngineHost.Opened.Contains("facebook share  \"Checkmate\""), 5));
	}
}
