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
	static bool Shown(string text) { return EngineHost.RunUntil(() => Commands.Show().Contains(text)); }

	[Fact]
	public void TheLiveListOpensARunningGame_TheWatcherSeesMovesClocksAudienceAndComments_PagesBack_AndTheEnd()
	{
		var server = GameServer.Server.Start();
		try {
			NewUser.SignUp("carol");

			var players = new[] { GameClient.SignUp("alice", "ch_t600:0"), GameClient.SignUp("bob", "ch_t600:0") };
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
