/*
 * Packs a move into one int and converts it to and from coordinate text such as e2e4 or e7e8q. Set
 * writes the bit fields, Get reads them back, and Parse and ToString turn them into text through
 * File, Rank and Square. Add builds a move and appends it to a list in one step.
 */
namespace TrainingBot {
	using System.Collections.Generic;

	/// <summary>
	/// A move packed as from | to &lt;&lt; 6 | promotion &lt;&lt; 12 (promotion 0 when there is none).
	/// </summary>
	public struct Move {
		public const int MOVE_NONE = 0;
		public const int MOVE_NULL = -1;

		/// <summary>
		/// Indexed by Piece numbers, so k sits at the king's index 0; IsPromotion accepts only
		/// queen to knight, 1 to 4.
		/// </summary>
		const string PROMOTIONS = "kqrbn";

		public int move_;

		public Move(int move) {
			move_ = move;
		}

		public void Set(int from, int to) {
			Set(from, to, 0);
		}

		public void Set(int from, int to, int promotion) {
			// A promotion outside queen to knight is stored as 0. Example: e7 (52) to e8 (60)
			// promoting to a queen (1) gives 52 | 3840 | 4096 = 7988.
			move_ = from | to << 6 | (IsPromotion(promotion) ? promotion : 0) << 12;
		}

		public void Get(out int from, out int to, out int promotion) {
			from = move_ & 63;
			to = move_ >> 6 & 63;
			promotion = move_ >> 12;
		}

		public static bool IsPromotion(int promotion) {
			return promotion >= Piece.QUEEN && promotion <= Piece.KNIGHT;
		}

		/// <summary>
		/// Reads "e2e4" or "e7e8q" (either case); anything else gives MOVE_NONE.
		/// </summary>
		public static Move Parse(string s) {
			Move m = new Move(MOVE_NONE);
			if (s.Length != 4 && s.Length != 5) {
				return m;
			}
			s = s.ToLowerInvariant();
			int ff = File.Parse(s.Substring(0, 1)), fr = Rank.Parse(s.Substring(1, 1));
			int tf = File.Parse(s.Substring(2, 1)), tr = Rank.Parse(s.Substring(3, 1));
			// k gives 0 and an unknown letter gives -1, and IsPromotion rejects both.
			int promotion = s.Length == 5 ? PROMOTIONS.IndexOf(s[4]) : 0;
			if (!Square.IsLegal(ff, fr) || !Square.IsLegal(tf, tr) || (s.Length == 5 && !IsPromotion(promotion))) {
				return m;
			}
			m.Set(Square.Parse(ff, fr), Square.Parse(tf, tr), promotion);
			return m;
		}

		public static void Add(int from, int to, ref List<Move> list) {
			Add(from, to, 0, ref list);
		}

		public static void Add(int from, int to, int promotion, ref List<Move> list) {
			Move m = new Move();
			m.Set(from, to, promotion);
			list.Add(m);
		}

		public static string ListToString(ref List<Move> list) {
			return string.Join(" ", list);
		}

		public override string ToString() {
			int from, to, promotion;
			Get(out from, out to, out promotion);
			return Square.ToFEN(from) + Square.ToFEN(to) + (IsPromotion(promotion) ? PROMOTIONS[promotion].ToString() : string.Empty);
		}
	}
}
