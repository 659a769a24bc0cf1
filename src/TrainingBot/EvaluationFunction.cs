namespace TrainingBot {
	/// <summary>
	/// Material plus a little mobility and position, in centipawns.
	/// </summary>
	internal static class EvaluationFunction {
		/// <summary>
		/// Indexed by engine piece number, NULL included; the king is the largest.
		/// </summary>
		public static int[] material_ = { 20000, 900, 500, 330, 320, 100, 0 };

		static int[] mobility_ = { 0, 1, 2, 4, 4, 0 };

		/// <summary>
		/// The score for the side to move.
		/// </summary>
		public static int Evaluate(Board board) {
			int score = 0;
			bool queens = (board.pieces_[Color.WHITE, Piece.QUEEN] | board.pieces_[Color.BLACK, Piece.QUEEN]).IsNotZero();

			for (int c = 0; c < Color.PLAYERS; c++) {
				int sign = c == Color.WHITE ? 1 : -1;
				for (int type = 0; type < Piece.NB; type++) {
					Bitboard b = board.pieces_[c, type];
					int sq;
					while (b.PopLSB(out sq)) {
						int rank = Rank.RankN(c, Square.GetRank(sq));
						int file = Square.GetFile(sq);
						int s = material_[type];
						if (type == Piece.PAWN) {
							s += rank * 5 + (file == 3 || file == 4 ? rank * 4 : 0);
						}
						else if (type == Piece.KING) {
							s -= queens ? rank * 20 : 0;
						}
						else {
							s += mobility_[type] * (Bitboard.PieceAttacks(type, c, sq, board.occupied_[Color.ALL]) & ~board.occupied_[c]).Population();
						}
						score += sign * s;
					}
				}
			}

			return board.turn_ == Color.WHITE ? score : -score;
		}
	}
}
