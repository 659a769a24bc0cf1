namespace TrainingBot {
	internal static class Rank {
		public const int R1 = 0, R2 = 1, R4 = 3, R7 = 6, R8 = 7;

		/// <summary>
		/// The rank as seen from the given color's side.
		/// </summary>
		public static int RankN(int color, int rank) {
			return color == Color.WHITE ? rank : R8 - rank;
		}

		public static int Parse(string s) {
			return "12345678".IndexOf(s, System.StringComparison.Ordinal);
		}
	}
}
