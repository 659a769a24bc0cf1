/*
 * Holds a 64-bit set of squares and the static lookup tables a move generator reads from. The
 * static constructor builds all the tables once, before any static member is first used. Slider
 * attacks work in three steps: mask the occupancy to one line through the square, squeeze that
 * line into a six-bit key, then read a table indexed by file or rank. PieceAttacks picks the right
 * lookup from a piece type number. Step patterns in the mask loops show the square layout: an
 * index step of 1 moves along a rank and a step of 8 moves along a file.
 */
using System;

namespace TrainingBot
{
	/// <summary>
	/// This is a value type, so reading an entry from a table array gives the caller a copy that
	/// can be changed freely.
	/// </summary>
	internal struct Bitboard
	{
		/// <summary>
		/// Bit n set means square n is in the set.
		/// </summary>
		public ulong bits_;

		public static Bitboard[] kingAttacks_ { get; private set; }
		public static Bitboard[] knightAttacks_ { get; private set; }
		/// <summary>
		/// Indexed [color, square], with color cast from Side; holds the squares a pawn of that
		/// color on that square captures onto.
		/// </summary>
		public static Bitboard[,] pawnCaptureAttacks_ { get; private set; }

		/// <summary>
		/// Each line mask holds the square itself plus every square on that line in both
		/// directions, up to the board edge.
		/// </summary>
		public static Bitboard[] fileMask_ { get; private set; }
		public static Bitboard[] rankMask_ { get; private set; }
		public static Bitboard[] diagMask_ { get; private set; }
		public static Bitboard[] antiDiagMask_ { get; private set; }

		/// <summary>
		/// Indexed [file, key]: the rank attacks for a slider on that file, copied onto all eight
		/// ranks so that ANDing with any line mask keeps the correct squares.
		/// </summary>
		public static Bitboard[,] fillUpAttacks_ { get; private set; }
		/// <summary>
		/// Indexed [rank, key]: attacks along file 0, which FileAttacks shifts left by the real
		/// file.
		/// </summary>
		public static Bitboard[,] aFileAttacks_ { get; private set; }

		/// <summary>
		/// For two distinct squares on one line, the whole edge-to-edge line through both; empty
		/// for equal or unaligned squares.
		/// </summary>
		public static Bitboard[,] pin_ { get; private set; }
		/// <summary>
		/// The squares from j to k inclusive along their shared line; only j when j equals k; empty
		/// when unaligned.
		/// </summary>
		public static Bitboard[,] interpolation_ { get; private set; }

		public void Clear() {
			this.bits_ = 0;
		}

		public void Clear(int sq) {
			// Masking with 0x3f keeps the shift count in the range 0 to 63.
			this.bits_ &= ~((ulong)1 << (sq & 0x3f));
		}

		public void Set(int sq) {
			this.bits_ |= (ulong)1 << (sq & 0x3f);
		}

		public void Set() {
			this.bits_ = ulong.MaxValue;
		}

		public void ClearAndSet(int sq) {
			this.Clear();
			this.Set(sq);
		}

		public bool IsOne(int sq) {
			return ((long)this.bits_ & 1L << sq) != 0;
		}

		public bool IsZero(int sq) {
			return ((long)this.bits_ & 1L << sq) == 0;
		}

		public bool IsZero() {
			return this.bits_ == 0;
		}

		public bool IsNotZero() {
			return this.bits_ != 0;
		}

		public int LSB() {
			// Takes bits ^ (bits - 1) to set the lowest one bit and every bit below it,
			// multiplies, and uses the top six bits as an index into lsbTable. On zero the XOR
			// gives all ones, so callers check for empty first, as PopLSB does.
			return lsbTable[((this.bits_ ^ (this.bits_ - 1)) * 0x3f79d71b4cb0a89) >> 58];
		}

		public static Bitboard Parse(int sq) {
			Bitboard bb = new Bitboard();
			bb.Clear();
			bb.Set(sq);
			return bb;
		}

		/// <summary>
		/// Returns false with sq = -1 when empty; otherwise removes the lowest square. Calling it
		/// in a loop visits squares from low to high.
		/// </summary>
		public bool PopLSB(out int sq) {
			if (this.bits_ == 0) {
				sq = -1;
				return false;
			}
			sq = this.LSB();
			this.Clear(sq);
			return true;
		}

		public int Population() {
			ulong bits = this.bits_;
			// Each step adds neighbouring fields of 1, 2, 4, 8 and 16 bits into fields twice as
			// wide. Example 0b1011: the first step gives pairs 01 and 10, the second step gives 3.
			bits = (bits & 0x5555555555555555) + ((bits >> 1) & 0x5555555555555555);
			bits = (bits & 0x3333333333333333) + ((bits >> 2) & 0x3333333333333333);
			bits = (bits & 0x0f0f0f0f0f0f0f0f) + ((bits >> 4) & 0x0f0f0f0f0f0f0f0f);
			bits = (bits & 0x00ff00ff00ff00ff) + ((bits >> 8) & 0x00ff00ff00ff00ff);
			bits = (bits & 0x0000ffff0000ffff) + ((bits >> 16) & 0x0000ffff0000ffff);
			return (int)((bits & 0x00000000ffffffff) + ((bits >> 32) & 0x00000000ffffffff));
		}

		/// <summary>
		/// Type 0 king, 1 queen, 2 rook, 3 bishop, 4 knight, 5 pawn captures. Only pawns read
		/// color, and only sliders read occ. Any other type returns empty.
		/// </summary>
		public static Bitboard PieceAttacks(int type, int color, int from, Bitboard occ) {
			Bitboard attacks = new Bitboard();
			if (type == Piece.KING) {
				attacks = kingAttacks_[from];
			}
			else if (type == Piece.QUEEN) {
				attacks = QueenAttacks(occ, from);
			}
			else if (type == Piece.ROOK) {
				attacks = RookAttacks(occ, from);
			}
			else if (type == Piece.BISHOP) {
				attacks = BishopAttacks(occ, from);
			}
			else if (type == Piece.KNIGHT) {
				attacks = knightAttacks_[from];
			}
			else if (type == Piece.PAWN) {
				attacks = pawnCaptureAttacks_[color, from];
			}
			else {
				attacks.Clear();
			}
			return attacks;
		}

		public static Bitboard FileAttacks(Bitboard occ, int sq) {
			// Shifts the square's file onto file 0, keeps one bit per rank, and multiplies to
			// gather the ranks into the top bits. The init loop reads key bit i as rank 6 - i,
			// which covers ranks 1 to 6.
			ulong key = ((fileMask_[sq] & occ).bits_ >> Square.GetFile(sq) & 0x0101010101010101) * 0x0080402010080400 >> 58;
			return aFileAttacks_[Square.GetRank(sq), (int)key] << Square.GetFile(sq);
		}

		public static Bitboard RankAttacks(Bitboard occ, int sq) {
			// The line mask holds at most one square per file, so the multiply adds the bytes into
			// the top byte without carries. Shifting right by 58 leaves files 1 to 6 as key bits 0
			// to 5. Example: a slider on file 3 with a blocker only on file 5 gets key 1<<4, and
			// the table returns files 0, 1, 2, 4 and 5.
			ulong key = (rankMask_[sq] & occ).bits_ * 0x0202020202020202 >> 58;
			return rankMask_[sq] & fillUpAttacks_[Square.GetFile(sq), (int)key];
		}

		public static Bitboard DiagAttacks(Bitboard occ, int sq) {
			// The same key scheme works here because a diagonal also holds at most one square per
			// file.
			ulong key = (diagMask_[sq] & occ).bits_ * 0x0202020202020202 >> 58;
			return diagMask_[sq] & fillUpAttacks_[Square.GetFile(sq), (int)key];
		}

		public static Bitboard AntiDiagAttacks(Bitboard occ, int sq) {
			ulong key = (antiDiagMask_[sq] & occ).bits_ * 0x0202020202020202 >> 58;
			return antiDiagMask_[sq] & fillUpAttacks_[Square.GetFile(sq), (int)key];
		}

		public static Bitboard BishopAttacks(Bitboard occ, int sq) {
			return DiagAttacks(occ, sq) | AntiDiagAttacks(occ, sq);
		}

		public static Bitboard RookAttacks(Bitboard occ, int sq) {
			return FileAttacks(occ, sq) | RankAttacks(occ, sq);
		}

		public static Bitboard QueenAttacks(Bitboard occ, int sq) {
			// Gives the same result as RookAttacks | BishopAttacks.
			return FileAttacks(occ, sq) | RankAttacks(occ, sq) | DiagAttacks(occ, sq) | AntiDiagAttacks(occ, sq);
		}

		/// <summary>
		/// Prints rows from rank 7 down to rank 0, with files 0 to 7 from left to right.
		/// </summary>
		public override string ToString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append("[\n");

			for (int rank = 7; rank >= 0; rank--) {
				for (int file = 0; file <= 7; file++) {
					sb.Append(this.IsOne(Square.Parse(file, rank)) ? "1 " : "0 ");
				}
				sb.Append("\n");
			}
			sb.Append("]");

			return sb.ToString();
		}

		static void InitKingAttacks() {
			kingAttacks_ = new Bitboard[Square.NB];
			for (int sq = 0; sq < Square.NB; sq++) {
				InitKingAttacks(sq);
			}
		}

		static void InitKingAttacks(int sq) {
			// Offsets are (file, rank) deltas; IsLegal drops any that land off the board.
			int[,] offsets = new int[,] { { 0, 1 }, { 1, 1 }, { 1, 0 }, { 1, -1 }, { 0, -1 }, { -1, -1 }, { -1, 0 }, { -1, 1 } };

			kingAttacks_[sq].Clear();
			for (int i = 0; i < 8; i++) {
				if (Square.IsLegal(Square.GetFile(sq) + offsets[i, 0], Square.GetRank(sq) + offsets[i, 1])) {
					kingAttacks_[sq].Set(Square.Parse(Square.GetFile(sq) + offsets[i, 0], Square.GetRank(sq) + offsets[i, 1]));
				}
			}
		}

		static void InitKnightAttacks() {
			knightAttacks_ = new Bitboard[Square.NB];
			for (int sq = 0; sq < Square.NB; sq++) {
				InitKnightAttacks(sq);
			}
		}

		static void InitKnightAttacks(int sq) {
			int[,] offsets = new int[,] { { 1, 2 }, { 2, 1 }, { 2, -1 }, { 1, -2 }, { -1, -2 }, { -2, -1 }, { -2, 1 }, { -1, 2 } };

			knightAttacks_[sq].Clear();
			for (int i = 0; i < 8; i++) {
				if (Square.IsLegal(Square.GetFile(sq) + offsets[i, 0], Square.GetRank(sq) + offsets[i, 1])) {
					knightAttacks_[sq].Set(Square.Parse(Square.GetFile(sq) + offsets[i, 0], Square.GetRank(sq) + offsets[i, 1]));
				}
			}
		}

		static void InitPawnCaptureAttacks() {
			pawnCaptureAttacks_ = new Bitboard[2, Square.NB];
			for (int sq = 0; sq < Square.NB; sq++) {
				InitPawnCaptureAttacks(sq);
			}
		}

		static void InitPawnCaptureAttacks(int sq) {
			// White captures one rank up and black one rank down, each on the neighbouring files.
			// An edge-file pawn gets one target, and a pawn on its last rank gets none.
			int[,] white = new int[,] { { 1, 1 }, { -1, 1 } };
			pawnCaptureAttacks_[(int)Side.White, sq].Clear();
			for (int i = 0; i < 2; i++) {
				if (Square.IsLegal(Square.GetFile(sq) + white[i, 0], Square.GetRank(sq) + white[i, 1])) {
					pawnCaptureAttacks_[(int)Side.White, sq].Set(Square.Parse(Square.GetFile(sq) + white[i, 0], Square.GetRank(sq) + white[i, 1]));
				}
			}

			int[,] black = new int[,] { { 1, -1 }, { -1, -1 } };
			pawnCaptureAttacks_[(int)Side.Black, sq].Clear();
			for (int i = 0; i < 2; i++) {
				if (Square.IsLegal(Square.GetFile(sq) + black[i, 0], Square.GetRank(sq) + black[i, 1])) {
					pawnCaptureAttacks_[(int)Side.Black, sq].Set(Square.Parse(Square.GetFile(sq) + black[i, 0], Square.GetRank(sq) + black[i, 1]));
				}
			}
		}

		static void InitLSBTable() {
			// Maps the six-bit index computed in LSB to a square number.
			lsbTable = new int[] {
				0, 47,  1, 56, 48, 27,  2, 60,
			   57, 49, 41, 37, 28, 16,  3, 61,
			   54, 58, 35, 52, 50, 42, 21, 44,
			   38, 32, 29, 23, 17, 11,  4, 62,
			   46, 55, 26, 59, 40, 36, 15, 53,
			   34, 51, 20, 43, 31, 22, 10, 45,
			   25, 39, 14, 33, 19, 30,  9, 24,
			   13, 18,  8, 12,  7,  6,  5, 63
			};
		}

		static void InitLineMask() {
			fileMask_ = new Bitboard[Square.NB];
			rankMask_ = new Bitboard[Square.NB];
			diagMask_ = new Bitboard[Square.NB];
			antiDiagMask_ = new Bitboard[Square.NB];

			for (int sq = 0; sq < Square.NB; sq++) {
				fileMask_[sq].ClearAndSet(sq);
				for (int target = sq + 8; target < Square.NB; target += 8) {
					fileMask_[sq].Set(target);
				}
				for (int target = sq - 8; target >= 0; target -= 8) {
					fileMask_[sq].Set(target);
				}

				rankMask_[sq].ClearAndSet(sq);
				// Each rank loop stops once the file no longer moves in the walking direction,
				// which catches the wrap onto the next row.
				for (int target = sq + 1; target < Square.NB && Square.GetFile(sq) < Square.GetFile(target); target++) {
					rankMask_[sq].Set(target);
				}
				for (int target = sq - 1; target >= 0 && Square.GetFile(sq) > Square.GetFile(target); target--) {
					rankMask_[sq].Set(target);
				}

				diagMask_[sq].ClearAndSet(sq);
				// Moving +9 must raise the file and moving +7 must lower it; otherwise the walk
				// has wrapped across an edge.
				for (int target = sq + 9; target < Square.NB && Square.GetFile(sq) < Square.GetFile(target); target += 9) {
					diagMask_[sq].Set(target);
				}
				for (int target = sq - 9; target >= 0 && Square.GetFile(sq) > Square.GetFile(target); target -= 9) {
					diagMask_[sq].Set(target);
				}

				antiDiagMask_[sq].ClearAndSet(sq);
				for (int target = sq + 7; target < Square.NB && Square.GetFile(sq) > Square.GetFile(target); target += 7) {
					antiDiagMask_[sq].Set(target);
				}
				for (int target = sq - 7; target >= 0 && Square.GetFile(sq) < Square.GetFile(target); target -= 7) {
					antiDiagMask_[sq].Set(target);
				}
			}
		}

		static void InitKindergartenBBAttacks() {
			fillUpAttacks_ = new Bitboard[8, 64];
			// Here sq is the slider's file and occ is the six-bit key. occ2 = occ << 1 makes bit f
			// stand for file f. Each walk includes the first blocker, then stops.
			for (int sq = 0; sq < 8; sq++) {
				for (int occ = 0; occ < 64; occ++) {
					int occ2 = occ << 1;

					fillUpAttacks_[sq, occ].Clear();
					for (int target = Square.Parse(sq, 0) + 1; sq < Square.GetFile(target); target++) {
						fillUpAttacks_[sq, occ].Set(target);

						if ((occ2 & (1 << Square.GetFile(target))) != 0) {
							break;
						}
					}
					for (int target = Square.Parse(sq, 0) - 1; sq > Square.GetFile(target); target--) {
						fillUpAttacks_[sq, occ].Set(target);
						if ((occ2 & (1 << Square.GetFile(target))) != 0) {
							break;
						}
					}
					// Multiplying by 0x0101010101010101 copies the rank-0 result onto every rank.
					fillUpAttacks_[sq, occ] *= 0x0101010101010101;
				}
			}

			aFileAttacks_ = new Bitboard[8, 64];
			// Here sq is a rank; the walks run up and down file 0, and a blocker on rank r is key
			// bit 6 - r.
			for (int sq = 0; sq < 8; sq++) {
				for (int occ = 0; occ < 64; occ++) {
					int occ2 = occ << 1;
					aFileAttacks_[sq, occ].Clear();
					for (int target = Square.Parse(0, sq) + 8; target < Square.NB; target += 8) {
						aFileAttacks_[sq, occ].Set(target);

						if ((occ2 & (1 << (7 - Square.GetRank(target)))) != 0) {
							break;
						}
					}
					for (int target = Square.Parse(0, sq) - 8; target >= 0; target -= 8) {
						aFileAttacks_[sq, occ].Set(target);
						if ((occ2 & (1 << (7 - Square.GetRank(target)))) != 0) {
							break;
						}
					}
				}
			}
		}

		static void InitPin() {
			pin_ = new Bitboard[Square.NB, Square.NB];
			for (int j = 0; j < Square.NB; j++) {
				int file_j = Square.GetFile(j);
				int rank_j = Square.GetRank(j);

				for (int k = 0; k < Square.NB; k++) {
					int file_k = Square.GetFile(k);
					int rank_k = Square.GetRank(k);

					pin_[j, k].Clear();
					if (j == k) {
						continue;
					}

					if (file_j == file_k) {
						for (int rank = 0; rank < 8; rank++) {
							pin_[j, k].Set(Square.Parse(file_j, rank));
						}
					} else if (rank_j == rank_k) {
						for (int file = 0; file < 8; file++) {
							pin_[j, k].Set(Square.Parse(file, rank_j));
						}
					} else if (file_j - file_k == rank_j - rank_k) {
						// The walk starts at the lower-left end of the diagonal, delta =
						// -min(file, rank), and runs until either coordinate passes 7.
						for (int delta = -Math.Min(file_j, rank_j); file_j + delta <= 7 && rank_j + delta <= 7; delta++) {
							pin_[j, k].Set(Square.Parse(file_j + delta, rank_j + delta));
						}
					} else if (file_j - file_k == -(rank_j - rank_k)) {
						// The walk starts at the smallest-file end of the anti-diagonal, where the
						// rank is highest.
						for (int delta = -Math.Min(file_j, 7 - rank_j); file_j + delta <= 7 && rank_j - delta >= 0; delta++) {
							pin_[j, k].Set(Square.Parse(file_j + delta, rank_j - delta));
						}
					}
				}
			}
		}

		static void InitInterpolation() {
			interpolation_ = new Bitboard[Square.NB, Square.NB];
			for (int j = 0; j < Square.NB; j++) {
				int file_j = Square.GetFile(j);
				int rank_j = Square.GetRank(j);

				for (int k = 0; k < Square.NB; k++) {
					int file_k = Square.GetFile(k);
					int rank_k = Square.GetRank(k);

					interpolation_[j, k].Clear();
					if (j == k) {
						interpolation_[j, k].Set(j);
					} else if (file_j == file_k) {
						for (int rank = Math.Min(rank_j, rank_k); rank <= Math.Max(rank_j, rank_k); rank++) {
							interpolation_[j, k].Set(Square.Parse(file_j, rank));
						}
					} else if (rank_j == rank_k) {
						for (int file = Math.Min(file_j, file_k); file <= Math.Max(file_j, file_k); file++) {
							interpolation_[j, k].Set(Square.Parse(file, rank_j));
						}
					} else if (file_j - file_k == rank_j - rank_k) {
						for (int file = Math.Min(file_j, file_k); file <= Math.Max(file_j, file_k); file++) {
							// On a diagonal the rank rises with the file; on an anti-diagonal it
							// falls from the larger rank.
							interpolation_[j, k].Set(Square.Parse(file, Math.Min(rank_j, rank_k) + (file - Math.Min(file_j, file_k))));
						}
					} else if (file_j - file_k == -(rank_j - rank_k)) {
						for (int file = Math.Min(file_j, file_k); file <= Math.Max(file_j, file_k); file++) {
							interpolation_[j, k].Set(Square.Parse(file, Math.Max(rank_j, rank_k) - (file - Math.Min(file_j, file_k))));
						}
					}
				}
			}
		}
		/// <summary>
		/// Runs once, before the first access to any static member, so every table is filled before
		/// it is read.
		/// </summary>
		static Bitboard()
		{
			InitKingAttacks();
			InitKnightAttacks();
			InitPawnCaptureAttacks();
			InitLSBTable();
			InitLineMask();
			InitKindergartenBBAttacks();
			InitPin();
			InitInterpolation();
		}

		static int[] lsbTable;

		/// <summary>
		/// The table build uses this to copy one row onto all eight ranks; overflow bits are
		/// dropped.
		/// </summary>
		public static Bitboard operator *(Bitboard op1, ulong op2) {
			Bitboard ret;
			ret.bits_ = op1.bits_ * op2;
			return ret;
		}
		public static Bitboard operator &(Bitboard op1, Bitboard op2) {
			Bitboard ret;
			ret.bits_ = op1.bits_ & op2.bits_;
			return ret;
		}

		public static Bitboard operator |(Bitboard op1, Bitboard op2) {
			Bitboard ret;
			ret.bits_ = op1.bits_ | op2.bits_;
			return ret;
		}


		public static Bitboard operator ^(Bitboard op1, Bitboard op2) {
			Bitboard ret;
			ret.bits_ = op1.bits_ ^ op2.bits_;
			return ret;
		}

		/// <summary>
		/// Bits shifted past 63 are lost; FileAttacks uses this to move a file-0 result onto
		/// another file.
		/// </summary>
		public static Bitboard operator <<(Bitboard op1, int op2) {
			Bitboard ret;
			ret.bits_ = op1.bits_ << op2;
			return ret;
		}

		public static Bitboard operator ~ (Bitboard op) {
			Bitboard ret;
			ret.bits_ = ~op.bits_;
			return ret;
		}
	}
}
