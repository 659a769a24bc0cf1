/*
 * Color indices for board arrays: WHITE and BLACK for the two players, ALL for their union; Flip
 * swaps WHITE and BLACK.
 */
namespace TrainingBot {
	internal class Color {
		public const int PLAYERS = 2;
		public const int EXT_PLAYERS = 3;
		public const int WHITE = 0;
		public const int BLACK = 1;
		public const int ALL = 2;

		public static int Flip(int color) {
			return color ^ 1;
		}

		public static string ToString(int color) {
			if (color == WHITE) {
				return "White";
			}
			else if (color == BLACK) {
				return "Black";
			}
			else {
				return string.Empty;
			}
		}
	}
}
