/*
 * Drives the collection screen and the login bonus through text commands against an in-process
 * game server. xUnit makes a new instance for each test, so each test starts its own server and
 * signs up its own user, and Dispose stops that server.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Chess;
using UnityEngine;
using Xunit;

public class CollectionTests : IDisposable {
	readonly GameServer.Server server = GameServer.Server.Start();

	public CollectionTests() {
		NewUser.SignUp("Alice");
	}

	public void Dispose() {
		server.Stop();
	}

	static void Until(Func<bool> done) {
		Assert.True(EngineHost.RunUntil(done, 10));
	}

	static string At(Board board, string square) {
		var p = board.piece(new Coordinate(square));
		return (p.white ? "white " : "black ") + p.type;
	}

	[Fact]
	public void CardOpensOnItsLastPosition_PagingStepsThroughThePositions_DismissHidesIt() {
		Commands.Run("go collection");
		Until(() => EngineHost.CurrentSceneId == 10 && Commands.Show().Contains("Grid/Cell(Clone)/Title: Fork"));
		var panel = UnityEngine.Object.FindObjectOfType<CollectionPanel>();
		var board = panel.GetComponentInChildren<Board>();
		Commands.Run("tap Cell(Clone)");
		EngineHost.RunFor(0.3f);
		Assert.False(panel.IsHidden());
		Assert.Contains("CollectionPanel/Title: Fork", Commands.Show());
		// The card opens on page 11 with the knight on f7. Previous steps back one position, where
		// f7 still holds black's pawn. First returns to the start with the pawn on e2, and Next
		// goes to page 1, with the pawn on e4.
		Assert.Equal(11, panel.paging.page);
		Assert.Equal("white Knight", At(board, "f7"));

		Commands.Run("tap Previous");
		Assert.Equal("black Pawn", At(board, "f7"));
		Commands.Run("tap First");
		Assert.Equal("white Pawn", At(board, "e2"));
		Commands.Run("tap Next");
		Assert.Equal(1, panel.paging.page);
		Assert.Equal("white Pawn", At(board, "e4"));

		Commands.Run("tap Dismiss");
		EngineHost.RunFor(0.3f);
		Assert.True(panel.IsHidden());
	}

	[Fact]
	public void LoginBonusMarksTheDaysAndShowsTheMessages_CloseRemovesIt() {
		Commands.Run("loginbonus 3 Welcome back|Day 4 brings more");
		EngineHost.RunFor(0.6f);
		var show = Commands.Show();
		Assert.Contains("Day1/BG1Game/DoneFinish: finished", show);
		Assert.Contains("Day2/BG1Game/DoneFinish: finished", show);
		Assert.DoesNotContain("Day3/BG1Game/DoneFinish", show);
		Assert.Contains("Day3/BG1Game/Done: done", show);
		Assert.Contains("Panel1/Message1: Welcome back", show);
		Assert.Contains("Panel2/Message2: Day 4 brings more", show);
		Until(() => Commands.Show().Contains("[image] Next"));
		Commands.Run("tap Close");
		EngineHost.RunFor(0.1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LoginBonus>());
	}
}
