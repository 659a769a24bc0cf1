/*
 * Fills the hash keys once, on first use of the class, from the seeded Random: one per colour,
 * piece and square, sixteen castling entries, one per en passant square and one for the side to
 * move. The order of the draws decides which key goes where, so reordering the loops changes every
 * key.
 */
namespace TrainingBot {
	using System;

	/// <summary>
	/// Random keys for the position hash; a fixed seed gives every run the same keys.
	/// </summary>
	internal static class Zobrist {
		public static ulong[,,] square_ = new ulong[Color.PLAYERS, Piece.NB, Square.NB];
		public static ulong[] castling_ = new ulong[16];
		public static ulong[] enpassant_ = new ulong[Square.NB];
		public static ulong turn_;

		static Zobrist() {
			Random random = new Random(20140401);
			byte[] bytes = new byte[8];
			Func<ulong> next = () => { random.NextBytes(bytes); return BitConverter.ToUInt64(bytes, 0); };

			for (int c = 0; c < Color.PLAYERS; c++) {
				for (int t = 0; t < Piece.NB; t++) {
					for (int sq = 0; sq < Square.NB; sq++) {
						square_[c, t, sq] = next();
					}
				}
			}
			for (int i = 0; i < castling_.Length; i++) {
				castling_[i] = next();
			}
			for (int sq = 0; sq < Square.NB; sq++) {
				enpassant_[sq] = next();
			}
			turn_ = next();
		}
	}
}
