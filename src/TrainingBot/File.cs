/*
 * Maps file letters a to h to 0 to 7, and others to -1.
 */
namespace TrainingBot {
	internal static class File {
		public const int A = 0, B = 1, G = 6, H = 7;

		public static int Parse(string s) {
			return "abcdefgh".IndexOf(s, System.StringComparison.Ordinal);
		}
	}
}
