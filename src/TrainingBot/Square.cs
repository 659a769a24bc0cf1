namespace TrainingBot {
	/// <summary>
	/// Squares are numbered file + 8 * rank: a1 = 0, h1 = 7, a8 = 56, h8 = 63 (as Chess.Coordinate.index).
	/// </summary>
	internal static class Square {
		public const int NB = 64;
		public const int NN = NB;

		public const int A1 = 0, B1 = 1, C1 = 2, D1 = 3, E1 = 4, F1 = 5, G1 = 6, H1 = 7;
		public const int A8 = 56, B8 = 57, C8 = 58, D8 = 59, E8 = 60, F8 = 61, G8 = 62, H8 = 63;
		public const int E2 = 12, E7 = 52;
		public const int a1 = A1, e1 = E1, h1 = H1, a8 = A8, e8 = E8, h8 = H8;

		public const int D_NN = 8, D_SS = -8, D_N2 = 16, D_S2 = -16;

		// Bitboard's table walks read the file of square -1 as 7.
		public static int GetFile(int sq) {
			return sq & 7;
		}

		public static int GetRank(int sq) {
			return sq >> 3;
		}

		public static int Parse(int file, int rank) {
			return file + 8 * rank;
		}

		public static bool IsLegal(int sq) {
			return sq >= 0 && sq < NB;
		}

		public static bool IsLegal(int file, int rank) {
			return file >= 0 && file < 8 && rank >= 0 && rank < 8;
		}

		/// <summary>
		/// FEN lists a8 first and h1 last.
		/// </summary>
		public static int ParseFENSquare(int fenIndex) {
			return fenIndex ^ 56;
		}

		public static int Forward(int color, int sq) {
			return sq + (color == Color.WHITE ? D_NN : D_SS);
		}

		public static string ToFEN(int sq) {
			return "abcdefgh"[GetFile(sq)].ToString() + (GetRank(sq) + 1);
		}
	}
}
