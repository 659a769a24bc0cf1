/*
 * Checks the TrainingBot engine through UCI-style commands and keeps each output line; each test
 * gets a new engine and an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using TrainingBot;
using Xunit;

public class EngineTests {
	List<string> output = new List<string>();
	MyEngine engine = new MyEngine();

	public EngineTests() {
		engine.OutputCallback = output.Add;
	}

	[Fact]
	public void BestMoveIsLegalAndBoardIsKept() {
		const string position = "position startpos moves e2e4 e7e5";
		engine.Position(position);
		engine.Print();
		engine.Think("go random 50 depth 2");
		engine.Print();
		engine.SendBestMove();

		// output[0] and output[1] are the prints taken before and after Think, so equality shows
		// the search leaves the board as it was; output[2] must be one of the legal moves that a
		// separate Board generates for the same position.
		Assert.Equal(output[0], output[1]);
		var board = new TrainingBot.Board();
		board.Position(position);
		List<Move> moves;
		board.GenerateMoves(out moves);
		Assert.Contains(output[2], moves.Select(m => "bestmove " + m));
	}

	/// <summary>
	/// After Qh4# white has no legal move, so the expected answer is a bare "bestmove".
	/// </summary>
	[Theory]
	[InlineData("startpos moves f2f3 e7e5 g2g4 d8h4", "go random 50 depth 2", "bestmove")]
	[InlineData("fen r1bqkbnr/pppp1ppp/2n5/4p2Q/2B1P3/8/PPPP1PPP/RNB1K1NR w KQkq - 2 4", "go random 1 depth 2", "bestmove h5f7")]
	public void MatedAndMating(string position, string go, string answer) {
		engine.Position("position " + position);
		engine.Think(go);
		engine.SendBestMove();
		Assert.Equal(answer, output.Last());
	}

	[Theory]
	[InlineData("startpos", 4, 197281UL)]
	[InlineData("fen r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1", 3, 97862UL)]
	public void Perft(string position, int depth, ulong nodes) {
		engine.Position("position " + position);
		Assert.Equal(nodes, engine.Perft(depth));
	}
}
