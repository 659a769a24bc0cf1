// Job (issue 9): a practice game against the built-in engine, through the example's scene builders.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PracticeGameTests
{
	// A first start, with no server: PlayerPrefs in a new folder, the launch scene.
	static void StartWithoutAnAccount()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		EngineHost.Reset();
		Scenes.Start();
		EngineHost.RunFor(0.5f);
	}

	// The square of the board's last move, or "" before the first.
	static string LastHand()
	{
		return Regex.Match(Commands.Show(), @"effect LastHand (\w\d)").Groups[1].Value;
	}

	[Fact]
	public void TheUserMovesByTaps_TheBotReplies_AndResigningShowsTheResult()
	{
		StartWithoutAnAccount();
		Commands.Run("go game Mode=1 Level=2");
		EngineHost.RunFor(4);
		var show = Commands.Show();
		Assert.Contains("Front/Name: Human", show);
		Assert.Contains("Back/Name: Easy", show);

		var board = UnityEngine.Object.FindObjectOfType<Board>();
		bool white = board.isFrontWhite;
		Func<string, Chess.Piece.Type> at = square => board.piece(new Chess.Coordinate(square)).type;
		if (!white) Assert.True(EngineHost.RunUntil(() => LastHand() != ""));
		string from = white ? "e2" : "e7", to = white ? "e4" : "e5";

		Commands.Run("move " + from + (white ? "e5" : "e4"));
		EngineHost.RunFor(0.5f);
		Assert.Equal(Chess.Piece.Type.Pawn, at(from));
		Commands.Run("move " + from + to);
		EngineHost.RunFor(0.2f);
		Assert.Equal(Chess.Piece.Type.Blank, at(from));
		Assert.Equal(Chess.Piece.Type.Pawn, at(to));
		// The bot's reply: another last move, or a capture on the user's square.
		Assert.True(EngineHost.RunUntil(() => LastHand() != to || board.piece(new Chess.Coordinate(to)).white != white));

		Commands.Run("tap Resign");
		Commands.Run("alert 0");
		Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("Top [button]")));
		show = Commands.Show();
		Assert.DoesNotContain("PlayAgain", show);
		Assert.Contains("Reason/Label: Resign", show);
		Assert.Contains("result_lose", show);
	}

	[Fact]
	public void AMoveDuringTheOpeningCutIn_IsRefused_AfterItTheSameMoveIsTakenAndTheBotReplies()
	{
		StartWithoutAnAccount();
		Board board = null, previous;
		do { // the colour is random: open the game again until the user plays white
			previous = board;
			Commands.Run("go game Mode=1 Level=2");
			Assert.True(EngineHost.RunUntil(() => (board = UnityEngine.Object.FindObjectOfType<Board>()) != null && board != previous
				&& Commands.Show().Contains("Front/Name: Human"))); // the colours are set
		} while (!board.isFrontWhite);
		Func<string, Chess.Piece.Type> at = square => board.piece(new Chess.Coordinate(square)).type;

		Commands.Run("move e2e4");
		EngineHost.RunFor(0.2f);
		Assert.Equal(Chess.Piece.Type.Pawn, at("e2"));
		EngineHost.RunFor(3.5f);
		Commands.Run("move e2e4");
		EngineHost.RunFor(0.2f);
		Assert.Equal(Chess.Piece.Type.Pawn, at("e4"));
		Assert.True(EngineHost.RunUntil(() => LastHand() != "e4" && LastHand() != ""));
	}

	[Fact]
	public void WithThePracticeCaissaSwitchOn_CaissaExplainsItself_ThenPlaysTheUsersMoves() {
		var server = GameServer.Server.Start();
		try {
			NewUser.SignUp("Carol");
			Commands.Run("go settings");
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("practice_caissa/Off")));
			Commands.Run("tap practice_caissa");
			EngineHost.RunUntil(() => false, 0.5f); // the config reaches the server
			Commands.Run("go game Mode=1 Level=2");
			EngineHost.RunFor(4);
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("Caissa [button]"))); // the config comes from the server in real time
			var board = UnityEngine.Object.FindObjectOfType<Board>();
			if (!board.isFrontWhite) Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("effect LastHand")));

			Commands.Run("tap Caissa");
			Assert.Equal("Caissa", Alert.shown[Alert.shown.Count - 1].title);
			Commands.Run("alert 0");
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("caissa caissa_num_2")));
		} finally {
			server.Stop();
		}
	}
}
