/*
 * Replays games given as move strings through Game.Reset and checks the notation kept for each
 * move, the board after castling, en passant and promotion, end results with their reasons, and
 * the PGN and FEN output; one Game is reused across several resets.
 */
using Chess;
using Xunit;

public class ChessGameTests {
	[Fact]
	public void RecordsCastlingEnPassantPromotionAndCheck() {
		Game game = new Game();
		game.Reset("startpos moves e2e4 h7h6 e4e5 d7d5 e5d6 g8f6 f1b5 c8d7 g1f3 d7b5 e1g1 b8c6 d6c7 a7a6 c7d8q");

		// stateRecords is zero-based by move: e5d6, the fifth move in the string, is at 4, and
		// f1b5, e1g1 and c7d8q, the seventh, eleventh and fifteenth moves, are at 6, 10 and 14.
		Assert.True(game.stateRecords[4].enpassant);
		Assert.Equal("exd6.e.p", game.stateRecords[4].record);
		Assert.Equal(Chess.Piece.Type.Blank, game.piece(new Coordinate("d5")).type);
		Assert.Equal("Bb5+", game.stateRecords[6].record);
		Assert.Equal("0-0", game.stateRecords[10].record);
		Assert.Equal(Chess.Piece.Type.Rook, game.piece(new Coordinate("f1")).type);
		Assert.Equal("cxd8=Q+", game.stateRecords[14].record);
		Assert.Equal(Chess.Piece.Type.Queen, game.piece(new Coordinate("d8")).type);
		Assert.False(game.IsEnd());
		game.Reset("startpos moves e2e4 d7d5 e4d5");
		Assert.Equal("exd5", game.LastState.record);
		Assert.Contains("2. exd5", game.PGN());
		game.Reset("fen 4k3/8/8/8/8/8/8/R3K3 w - - 0 1 moves a1a2");
		Assert.StartsWith("fen 4k3/8/8/8/8/8/8/R3K3 w - - 0 1", game.ToFEN());
	}

	/// <summary>
	/// In the last case the halfmove clock starts at 99, and the rook move a1a2 brings it to 100,
	/// so the fifty-move rule applies.
	/// </summary>
	[Theory]
	[InlineData("startpos moves f2f3 e7e5 g2g4 d8h4", "Qh4#", "0-1", "Checkmate")]
	[InlineData("startpos moves e2e3 a7a5 d1h5 a8a6 h5a5 h7h5 h2h4 a6h6 a5c7 f7f6 c7d7 e8f7 d7b7 d8d3 b7b8 d3h7 b8c8 f7g6 c8e6", "Qe6", "1/2-1/2", "Stalemate")]
	[InlineData("fen 4k3/8/8/8/8/8/8/R3K3 w - - 99 80 moves a1a2", "Ra2", "1/2-1/2", "FiftyMoveRule")]
	public void EndsWithResult(string moves, string lastMove, string record, string reason) {
		Game game = new Game();
		game.Reset(moves);
		game.GenerateMoves();

		Assert.True(game.IsEnd());
		// An ended game gets one more record that holds the result, so the last move sits at Count
		// - 2.
		Assert.Equal(lastMove, game.stateRecords[game.stateRecords.Count - 2].record);
		Assert.Equal(record, game.LastState.record);
		Game.Result result = game.whiteResult;
		Assert.Equal(reason, result.IsDraw() ? result.drawType.ToString() : result.winLoseType.ToString());
		Assert.Contains(lastMove + " " + record, game.PGN());
		game.Reset("startpos moves e2e4");
		Assert.False(game.IsEnd());
	}
}
