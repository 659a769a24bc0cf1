/*
 * Numbers the six piece types and converts them to and from FEN letters, upper case for white and
 * lower case for black.
 */
namespace TrainingBot {
	/// <summary>
	/// The engine's piece numbers (the order Bitboard.PieceAttacks and Chess.PieceName.ToInt use).
	/// </summary>
	internal static class Piece {
		public const int KING = 0, QUEEN = 1, ROOK = 2, BISHOP = 3, KNIGHT = 4, PAWN = 5;
		public const int NULL = 6;
		public const int NB = 6;

		const string LETTERS = "KQRBNP";

		public static bool ParseFEN(string letter, out int color, out int type) {
			// The colour is set from the letter's case before the type is checked, so a non-letter
			// such as 1 counts as white.
			color = letter == letter.ToUpperInvariant() ? Color.WHITE : Color.BLACK;
			type = letter.Length == 1 ? LETTERS.IndexOf(letter.ToUpperInvariant()[0]) : -1;
			if (type < 0) {
				type = NULL;
				return false;
			}
			return true;
		}

		public static bool ToFEN(out string letter, int color, int type) {
			if (type < 0 || type >= NB) {
				letter = string.Empty;
				return false;
			}
			letter = LETTERS[type].ToString();
			if (color == Color.BLACK) {
				letter = letter.ToLowerInvariant();
			}
			return true;
		}
	}
}
