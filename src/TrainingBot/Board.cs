/*
 * Keeps a chess position as per-square piece types plus per-color and per-type bitboards, and
 * moves it forward and back while keeping a Zobrist hash key in step. StartPosition parses a
 * FEN-style command, and Position replays its moves through Next. Next and DoPass each push a
 * BoardInfo snapshot onto history_, which Prev and UndoPass pop, so undo calls must come in the
 * reverse order of those calls. GenerateMoves builds legal moves directly: GetPinned handles
 * pinned pieces and, when in check, AddKingMoves and EvadeSlidingPieces supply masks. Draw tests,
 * static exchange evaluation (See) and the FEN and text output all read this same state.
 */
namespace TrainingBot {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Object = System.Object;

	/// <summary>
	/// Snapshot pushed by Next or DoPass holding what undo cannot rebuild from the board alone: the
	/// hash key, the move, the captured type, the castling rights, the en passant square and the
	/// fifty-move counter, all from before the move.
	/// </summary>
	internal struct BoardInfo {
		public ulong hashKey_;
		public Move move_;
		/// <summary>
		/// Type found on the target square before the move: Piece.NULL for quiet moves, en passant
		/// and passes.
		/// </summary>
		public int capture_;
		public CastlingState castlingState_;
		public int enpassantSq_;
		public int fiftyMoveRulePly_;

		public void Set(ulong hashKey, Move move, int capture, CastlingState castlingState, int enpassantSq, int fiftyMoveRulePly) {
			hashKey_ = hashKey;
			move_ = move;
			capture_ = capture;
			castlingState_ = castlingState;
			enpassantSq_ = enpassantSq;
			fiftyMoveRulePly_ = fiftyMoveRulePly;
		}
	}

	internal class Board {
		/// <summary>
		/// ALL asks for every legal move; EVASION assumes the side to move is in check and keeps
		/// only moves that leave check.
		/// </summary>
		public enum Phase {
			ALL = 0, EVASION
		}

		public const int MAX_PLY = 1024;

		public const string STARTPOS = "fen rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";

		/// <summary>
		/// Piece type on each square, or Piece.NULL when empty; the color comes from occupied_.
		/// </summary>
		public int[] types_ { get; private set; }
		/// <summary>
		/// Indexed by Color.WHITE, Color.BLACK and Color.ALL. The ALL entry is rebuilt as the union
		/// of the other two after each change, since PutPiece and RemovePiece leave it alone.
		/// </summary>
		public Bitboard[] occupied_ { get; private set; }
		public Bitboard[,] pieces_ { get; private set; }
		public int turn_ { get; private set; }
		public int fiftyMoveRulePly_ { get; private set; }
		/// <summary>
		/// Half-move count. StartPosition sets it to twice the fullmove number minus one when White
		/// is to move, and to twice the fullmove number when Black is. Output gets the fullmove
		/// number back as (ply_ + 1) / 2.
		/// </summary>
		public int ply_ { get; private set; }
		public ulong hashKey_ { get; private set; }

		/// <summary>
		/// Square.NN when no en passant capture is possible.
		/// </summary>
		private int enpassantSq_;
		private CastlingState castlingState_ = new CastlingState();
		/// <summary>
		/// Stack of BoardInfo, one entry per Next or DoPass; the repetition tests read the hash
		/// keys stored in it.
		/// </summary>
		private List<BoardInfo> history_ = new List<BoardInfo>();


		/// <summary>
		/// Allocates the arrays once; Clear then empties them, and later positions reuse the same
		/// arrays.
		/// </summary>
		public Board() {
			types_ = new int[Square.NB];
			occupied_ = new Bitboard[Color.EXT_PLAYERS];
			pieces_ = new Bitboard[Color.PLAYERS, Piece.NB];

			Clear();
		}

		public bool IsColor(int sq, int color) {
			return occupied_[color].IsOne(sq);
		}

		/// <summary>
		/// Recomputes the key from scratch by XORing a term for each piece, the castling rights,
		/// any en passant square and Black to move. Next keeps hashKey_ up to date incrementally
		/// with the same terms.
		/// </summary>
		public ulong CalculateHashKey() {
			Bitboard b;
			ulong result = 0;

			for (int c = 0; c < Color.PLAYERS; c++) {
				b = occupied_[c];

				int sq;
				while (b.PopLSB(out sq)) {
					result ^= Zobrist.square_[c, types_[sq], sq];
				}
			}

			// The castling term is always included, even when no rights remain, which matches the
			// remove-then-add step in Next.
			result ^= Zobrist.castling_[castlingState_.ToInt()];

			if (Square.IsLegal(enpassantSq_)) {
				result ^= Zobrist.enpassant_[enpassantSq_];
			}

			if (turn_ == Color.BLACK) {
				result ^= Zobrist.turn_;
			}

			return result;
		}

		public void Clear() {
			for (int i = 0; i < Square.NB; i++) {
				types_[i] = Piece.NULL;
			}

			for (int i = 0; i < Color.EXT_PLAYERS; i++) {
				occupied_[i].Clear();
			}

			for (int i = 0; i < Color.PLAYERS; i++) {
				for (int j = 0; j < Piece.NB; j++) {
					pieces_[i, j].Clear();
				}
			}

			castlingState_.Set();
			turn_ = Color.WHITE;
			fiftyMoveRulePly_ = 0;
			ply_ = 0;
			enpassantSq_ = Square.NN;
			history_.Clear();
		}

		public void SetOpening() {
			Position("startpos");
		}

		/// <summary>
		/// Parses the command, then plays each listed move with Next, so those moves land in
		/// history_ and count toward repetition.
		/// </summary>
		public void Position(string cmd) {
			List<Move> moveList = new List<Move>();
			StartPosition(cmd, ref moveList);

			int moveNum = moveList.Count;
			for (int i = 0; i < moveNum; ++i) {
				Next(moveList[i]);
			}
		}

		/// <summary>
		/// Expects the FEN fields after a "fen" token in order (placement, side, castling, en
		/// passant, fifty-move count, fullmove number), then optional moves after a "moves" token.
		/// Missing fields keep the values set by Clear. The hash key is computed once the fields
		/// are read.
		/// </summary>
		public void StartPosition(string cmd, ref List<Move> moveList) {
			Clear();
			moveList.Clear();

			// "startpos" is expanded to the full STARTPOS text, which itself begins with "fen", so
			// both forms reach the same parser.
			cmd = cmd.Replace("startpos", STARTPOS);
			string prm;
			var tokens = cmd.Trim().Split();
			IEnumerator e = tokens.GetEnumerator();
			// Skips every token up to "fen"; if there is none, the enumerator is exhausted and the
			// board stays empty.
			while (e.MoveNext() && (string)e.Current != "fen") {
				;
			}
			if (e.MoveNext()) {
				int color, type;
				int sq = 0;
				prm = (string)e.Current;
				// sq counts squares in FEN reading order, starting at 0. A digit skips that many
				// empty squares, and a character that is neither a digit nor accepted by
				// Piece.ParseFEN, such as a rank separator, is skipped without advancing sq.
				foreach (char c in prm) {
					if (char.IsDigit(c)) {
						sq += int.Parse(c.ToString());
					}
					else if (Piece.ParseFEN(c.ToString(), out color, out type) && Square.IsLegal(sq)) {
						int boardSq = Square.ParseFENSquare(sq);
						types_[boardSq] = type;
						occupied_[color].Set(boardSq);
						pieces_[color, type].Set(boardSq);
						sq++;
					}
				}
				occupied_[Color.ALL] = occupied_[Color.WHITE] | occupied_[Color.BLACK];
			}
			if (e.MoveNext()) {
				// Any token other than "w" means Black to move.
				turn_ = ((string)e.Current == "w" ? Color.WHITE : Color.BLACK);
			}
			if (e.MoveNext()) {
				castlingState_.Clear();
				prm = (string)e.Current;
				if (prm != "-") {
					foreach (char c in prm) {
						switch (c.ToString()) {
						case "K":
							castlingState_.wOO_ = true;
							break;
						case "Q":
							castlingState_.wOOO_ = true;
							break;
						case "k":
							castlingState_.bOO_ = true;
							break;
						case "q":
							castlingState_.bOOO_ = true;
							break;
						default:
							break;
						}
					}
				}
			}
			if (e.MoveNext()) {
				prm = (string)e.Current;
				// An en passant token that is not a legal square leaves enpassantSq_ at Square.NN.
				if (prm != "-" && prm.Length >= 2) {
					int q = Square.Parse(File.Parse(prm[0].ToString()), Rank.Parse(prm[1].ToString()));
					if (Square.IsLegal(q)) {
						enpassantSq_ = q;
					}
				}
			}
			if (e.MoveNext()) {
				prm = (string)e.Current;
				fiftyMoveRulePly_ = int.Parse(prm);
			}
			if (e.MoveNext()) {
				prm = (string)e.Current;
				ply_ = int.Parse(prm);
				// Fullmove 1 with White to move gives ply_ = 2 - 1 = 1; fullmove 1 with Black to
				// move gives 2.
				int n1 = ply_ * 2;
				int n2;

				if (turn_ == Color.WHITE) {
					n2 = 1;
				}
				else {
					n2 = 0;
				}

				ply_ = n1 - n2;
			}

			// Hashed before any moves are applied; Position's calls to Next then update the key
			// incrementally.
			hashKey_ = CalculateHashKey();

			// Moves whose parse gives Move.MOVE_NONE are dropped.
			while (e.MoveNext() && (string)e.Current != "moves") {
				;
			}
			while (e.MoveNext()) {
				var t = (string)e.Current;

				Move move = Move.Parse(t);

				if (move.move_ != Move.MOVE_NONE) {
					moveList.Add(move);
				}
			}
		}

		/// <summary>
		/// Plays m for the side to move without checking legality, recording a BoardInfo first so
		/// Prev can undo it. Pieces move through RemovePiece and PutPiece, which also update
		/// hashKey_.
		/// </summary>
		public void Next(Move m) {
			int to, from, p, q, promotion;
			int color = turn_;
			int opp = Color.Flip(color);

			BoardInfo b = new BoardInfo();
			m.Get(out from, out to, out promotion);
			p = types_[from];
			// For a non-promotion, promotion is set to the moving type, so a single PutPiece
			// places the right piece.
			if (!Move.IsPromotion(promotion)) {
				promotion = p;
			}
			q = types_[to];

			b.Set(hashKey_, m, q, castlingState_, enpassantSq_, fiftyMoveRulePly_);
			history_.Add(b);

			// The fifty-move counter grows by one and is reset by any pawn move or capture.
			fiftyMoveRulePly_++;

			if (p == Piece.PAWN) {
				fiftyMoveRulePly_ = 0;
			}

			RemovePiece(color, p, from);

			if (q != Piece.NULL) {
				RemovePiece(opp, q, to);
				fiftyMoveRulePly_ = 0;
			}

			PutPiece(color, promotion, to);

			// A pawn moving diagonally onto an empty square can only be capturing en passant. The
			// taken pawn sits one step from the en passant square in the opponent's direction of
			// travel, so this must run before enpassantSq_ is replaced below.
			if (p == Piece.PAWN && q == Piece.NULL && Bitboard.pawnCaptureAttacks_[color, from].IsOne(to)) {
				RemovePiece(opp, Piece.PAWN, Square.Forward(opp, enpassantSq_)); // en passant
				fiftyMoveRulePly_ = 0;
			}

			// A king move to a non-adjacent square is castling, so the rook is moved too.
			if (p == Piece.KING && !Bitboard.kingAttacks_[from].IsOne(to)) {
				int rookFrom, rookTo;
				CastlingRookSquare(from, to, out rookFrom, out rookTo);
				RemovePiece(color, Piece.ROOK, rookFrom);
				PutPiece(color, Piece.ROOK, rookTo);
			}

			occupied_[Color.ALL] = occupied_[Color.WHITE] | occupied_[Color.BLACK];

			// The old en passant key is XORed out and the new one in. A new square is set only
			// after a double pawn step from the mover's second rank to its fourth, and it is the
			// square passed over.
			if (Square.IsLegal(enpassantSq_)) {
				hashKey_ ^= Zobrist.enpassant_[enpassantSq_];
			}

			if (p == Piece.PAWN && Square.GetRank(from) == Rank.RankN(color, Rank.R2) && Square.GetRank(to) == Rank.RankN(color, Rank.R4)) {
				enpassantSq_ = Square.Forward(color, from);
			}
			else {
				enpassantSq_ = Square.NN;
			}

			if (Square.IsLegal(enpassantSq_)) {
				hashKey_ ^= Zobrist.enpassant_[enpassantSq_];
			}

			// Castling rights are XORed out before Update and back in after it, so the hash
			// follows whatever rights the move removes.
			hashKey_ ^= Zobrist.castling_[castlingState_.ToInt()];
			castlingState_.Update(color, from, to);
			hashKey_ ^= Zobrist.castling_[castlingState_.ToInt()];

			turn_ = Color.Flip(turn_);
			hashKey_ ^= Zobrist.turn_;

			ply_++;
		}

		/// <summary>
		/// Undoes the last Next. Here turn_ is still the opponent's, so opp is the side that moved.
		/// The moving type is read from the target square, or is a pawn for a promotion. Castling
		/// rights, en passant square, counter and hash key come from the popped BoardInfo.
		/// </summary>
		public void Prev() {
			int to, from, p, q, promotion;
			int color = turn_;
			int opp = Color.Flip(color);

			BoardInfo b = history_[history_.Count - 1];
			b.move_.Get(out from, out to, out promotion);
			p = Move.IsPromotion(promotion) ? Piece.PAWN : types_[to];
			if (!Move.IsPromotion(promotion)) {
				promotion = p;
			}
			q = b.capture_;
			castlingState_ = b.castlingState_;
			enpassantSq_ = b.enpassantSq_;
			fiftyMoveRulePly_ = b.fiftyMoveRulePly_;

			history_.RemoveAt(history_.Count - 1);

			// RemovePiece and PutPiece XOR hashKey_ here too, but that result is discarded when
			// hashKey_ is overwritten from the snapshot below.
			RemovePiece(opp, promotion, to);

			if (q != Piece.NULL) {
				PutPiece(color, q, to);
			}

			PutPiece(opp, p, from);

			// Same en passant test as in Next, seen from the target square. enpassantSq_ has
			// already been restored, so the captured pawn goes back beside it.
			if (p == Piece.PAWN && q == Piece.NULL && Bitboard.pawnCaptureAttacks_[color, to].IsOne(from)) {
				PutPiece(color, Piece.PAWN, Square.Forward(color, enpassantSq_)); // en passant
			}

			if (p == Piece.KING && !Bitboard.kingAttacks_[from].IsOne(to)) {
				int rookFrom, rookTo;
				CastlingRookSquare(from, to, out rookFrom, out rookTo);
				RemovePiece(opp, Piece.ROOK, rookTo);
				PutPiece(opp, Piece.ROOK, rookFrom);
			}

			occupied_[Color.ALL] = occupied_[Color.WHITE] | occupied_[Color.BLACK];

			turn_ = Color.Flip(turn_);
			hashKey_ = b.hashKey_;

			ply_--;
		}

		/// <summary>
		/// Null move: records a snapshot with MOVE_NULL, hands the turn over, clears the en passant
		/// square and advances the counters, leaving pieces and castling rights untouched. UndoPass
		/// must undo it before any other undo.
		/// </summary>
		public void DoPass() {
			BoardInfo b = new BoardInfo();
			Move m = new Move(Move.MOVE_NULL);
			b.Set(hashKey_, m, Piece.NULL, castlingState_, enpassantSq_, fiftyMoveRulePly_);
			history_.Add(b);

			fiftyMoveRulePly_++;

			if (Square.IsLegal(enpassantSq_)) {
				hashKey_ ^= Zobrist.enpassant_[enpassantSq_];
			}

			enpassantSq_ = Square.NN;

			turn_ = Color.Flip(turn_);
			hashKey_ ^= Zobrist.turn_;

			ply_++;
		}

		/// <summary>
		/// Reverses DoPass by restoring the snapshot fields and flipping the turn.
		/// </summary>
		public void UndoPass() {
			BoardInfo b = history_[history_.Count - 1];
			castlingState_ = b.castlingState_;
			enpassantSq_ = b.enpassantSq_;
			fiftyMoveRulePly_ = b.fiftyMoveRulePly_;

			turn_ = Color.Flip(turn_);
			hashKey_ = b.hashKey_;

			ply_--;
			history_.RemoveAt(history_.Count - 1);
		}

		/// <summary>
		/// Picks the evasion generator when the side to move is in check.
		/// </summary>
		public void GenerateMoves(out List<Move> list) {
			if (!InCheck()) {
				GenerateMoves(out list, Phase.ALL);
			}
			else {
				GenerateMoves(out list, Phase.EVASION);
			}
		}

		/// <summary>
		/// Starts with dest as every square not holding an own piece. AddKingMoves may narrow dest
		/// in EVASION, so it must run first. With two or more checkers only king moves can help, so
		/// generation stops there. Each later generator respects pinned pieces and dest.
		/// </summary>
		public void GenerateMoves(out List<Move> list, Phase phase) {
			Bitboard dest, pinned, checkers;
			int active = turn_;

			list = new List<Move>();

			dest = ~occupied_[active];

			AddKingMoves(ref list, ref dest, phase, out checkers);

			if (phase == Phase.EVASION && checkers.Population() >= 2) {
				return;
			}

			pinned = new Bitboard();
			pinned.Clear();
			pinned = GetPinned();

			AddQRBNMoves(Piece.QUEEN, ref list, pinned, dest);
			AddQRBNMoves(Piece.ROOK, ref list, pinned, dest);
			AddQRBNMoves(Piece.BISHOP, ref list, pinned, dest);
			AddQRBNMoves(Piece.KNIGHT, ref list, pinned, dest);
			AddPawnMoves(ref list, pinned, dest);
			AddPromotion(ref list, pinned, dest);
			AddEnpassant(ref list, pinned, dest);
			AddCastling(ref list, dest, phase);
		}

		public int LegalMoves() {
			List<Move> list;

			GenerateMoves(out list);

			return list.Count;
		}

		// square に color がアタックしているbitboard を返す
		public Bitboard AttacksTo(int sq, int color) {
			// Pawn attackers are found with the opposite color's capture pattern from sq: a white
			// pawn attacks e5 from d4 or f4, exactly the squares a black pawn on e5 would attack.
			// Sliders use the current occupancy, so blockers stop them.
			return (Bitboard.pawnCaptureAttacks_[Color.Flip(color), sq] & pieces_[color, Piece.PAWN])
					  | (Bitboard.knightAttacks_[sq] & pieces_[color, Piece.KNIGHT])
					  | (Bitboard.kingAttacks_[sq] & pieces_[color, Piece.KING])
					  | (Bitboard.BishopAttacks(occupied_[Color.ALL], sq) & (pieces_[color, Piece.BISHOP] | pieces_[color, Piece.QUEEN]))
					  | (Bitboard.RookAttacks(occupied_[Color.ALL], sq) & (pieces_[color, Piece.ROOK] | pieces_[color, Piece.QUEEN]));
		}

		/// <summary>
		/// Same as the two-argument form but with a caller-given occupancy. This lets See reveal
		/// attackers behind pieces it has removed; callers mask the result with occ so that removed
		/// pieces drop out.
		/// </summary>
		public Bitboard AttacksTo(int sq, int color, Bitboard occ) {
			return (Bitboard.pawnCaptureAttacks_[Color.Flip(color), sq] & pieces_[color, Piece.PAWN])
					  | (Bitboard.knightAttacks_[sq] & pieces_[color, Piece.KNIGHT])
					  | (Bitboard.kingAttacks_[sq] & pieces_[color, Piece.KING])
					  | (Bitboard.BishopAttacks(occ, sq) & (pieces_[color, Piece.BISHOP] | pieces_[color, Piece.QUEEN]))
					  | (Bitboard.RookAttacks(occ, sq) & (pieces_[color, Piece.ROOK] | pieces_[color, Piece.QUEEN]));
		}

		/// <summary>
		/// Same tests as AttacksTo, but returns as soon as one piece type reaches sq.
		/// </summary>
		public bool Attacked(int sq, int color) {
			if ((Bitboard.pawnCaptureAttacks_[Color.Flip(color), sq] & pieces_[color, Piece.PAWN]).IsNotZero()) {
				return true;
			}
			if ((Bitboard.knightAttacks_[sq] & pieces_[color, Piece.KNIGHT]).IsNotZero()) {
				return true;
			}
			if ((Bitboard.kingAttacks_[sq] & pieces_[color, Piece.KING]).IsNotZero()) {
				return true;
			}
			if ((Bitboard.BishopAttacks(occupied_[Color.ALL], sq) & (pieces_[color, Piece.BISHOP] | pieces_[color, Piece.QUEEN])).IsNotZero()) {
				return true;
			}
			if ((Bitboard.RookAttacks(occupied_[Color.ALL], sq) & (pieces_[color, Piece.ROOK] | pieces_[color, Piece.QUEEN])).IsNotZero()) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Takes the lowest set bit of the king bitboard, which assumes one king per side.
		/// </summary>
		public bool InCheck() {
			return Attacked(pieces_[turn_, Piece.KING].LSB(), Color.Flip(turn_));
		}

		/// <summary>
		/// Slider-only attack test against any occupancy; AddEnpassant uses it to see the board
		/// after both pawns have left their squares.
		/// </summary>
		public bool AttackedQRB(int sq, int color, Bitboard occ) {
			if ((Bitboard.BishopAttacks(occ, sq) & (pieces_[color, Piece.BISHOP] | pieces_[color, Piece.QUEEN])).IsNotZero()) {
				return true;
			}
			if ((Bitboard.RookAttacks(occ, sq) & (pieces_[color, Piece.ROOK] | pieces_[color, Piece.QUEEN])).IsNotZero()) {
				return true;
			}

			return false;
		}

		// 手番から見たピンされた駒
		public Bitboard GetPinned() {
			Bitboard pinned, b, sliderAttacks, snipers;
			int from, sniperSq;
			int kingSq;

			int c = turn_;
			int opp = Color.Flip(c);

			kingSq = pieces_[c, Piece.KING].LSB();

			pinned = new Bitboard();
			pinned.Clear();

			// Rook rays from the king stop at the nearest piece, and own pieces hit there are the
			// candidates. Removing them from the occupancy and XORing the two ray sets leaves only
			// the squares newly seen behind them. An enemy rook or queen among those is a pinner,
			// and the candidate between it and the king is pinned.
			sliderAttacks = Bitboard.RookAttacks(occupied_[Color.ALL], kingSq);
			snipers = sliderAttacks & occupied_[c];

			b = sliderAttacks ^ Bitboard.RookAttacks(occupied_[Color.ALL] ^ snipers, kingSq);
			b &= pieces_[opp, Piece.ROOK] | pieces_[opp, Piece.QUEEN];

			while (b.PopLSB(out sniperSq)) {
				pinned.Set((Bitboard.interpolation_[kingSq, sniperSq] & snipers).LSB());
			}

			// The same steps along diagonals, with bishops and queens as pinners.
			sliderAttacks = Bitboard.BishopAttacks(occupied_[Color.ALL], kingSq);
			snipers = sliderAttacks & occupied_[c];

			b = sliderAttacks ^ Bitboard.BishopAttacks(occupied_[Color.ALL] ^ snipers, kingSq);
			b &= pieces_[opp, Piece.BISHOP] | pieces_[opp, Piece.QUEEN];

			while (b.PopLSB(out sniperSq)) {
				pinned.Set((Bitboard.interpolation_[kingSq, sniperSq] & snipers).LSB());
			}

			return pinned;
		}
		/// <summary>
		/// Decided only by whether the target square is occupied, so en passant captures count as
		/// non-captures.
		/// </summary>
		public bool IsCapture(Move m) {
			int from, to, promotion;
			m.Get(out from, out to, out promotion);
			return types_[to] != Piece.NULL;
		}

		public bool IsDraw() {
			return IsMaterialDraw() || IsRepetition() || IsFiftyMoveRule();
		}

		/// <summary>
		/// 100 plies is fifty moves by each side.
		/// </summary>
		public bool IsFiftyMoveRule() {
			return fiftyMoveRulePly_ >= 100;
		}

		/// <summary>
		/// True when no pawns, rooks or queens remain and at most one bishop or knight exists in
		/// total. King and bishop against king counts as a draw; king and knight against king and
		/// knight does not.
		/// </summary>
		public bool IsMaterialDraw() {
			return pieces_[Color.WHITE, Piece.PAWN].IsZero() &&
					pieces_[Color.BLACK, Piece.PAWN].IsZero() &&
					pieces_[Color.WHITE, Piece.ROOK].IsZero() &&
					pieces_[Color.BLACK, Piece.ROOK].IsZero() &&
					pieces_[Color.WHITE, Piece.QUEEN].IsZero() &&
					pieces_[Color.BLACK, Piece.QUEEN].IsZero() &&

					!(
					 pieces_[Color.WHITE, Piece.BISHOP].Population() +
					 pieces_[Color.WHITE, Piece.KNIGHT].Population() +
					 pieces_[Color.BLACK, Piece.BISHOP].Population() +
					 pieces_[Color.BLACK, Piece.KNIGHT].Population() > 1);
		}

		/// <summary>
		/// history_[i] holds the hash from before move i, so index Count - 2 is the latest earlier
		/// position with the same side to move. The current position counts as one, so two matches
		/// make three and end the loop.
		/// </summary>
		public bool IsRepetition() {
			ulong x = hashKey_;
			int repetition = 1;

			for (int i = history_.Count - 2; i >= 0; i -= 2) { // 自分の局面は２手前から
				if (x == history_[i].hashKey_) {
					if (++repetition >= 3) {
						break;
					}
				}
			}
			return repetition >= 3;
		}

		/// <summary>
		/// Reports any single earlier occurrence with the same side to move.
		/// </summary>
		public bool IsRepetition2() {
			ulong x = hashKey_;

			for (int i = history_.Count - 2; i >= 0; i -= 2) { // 自分の局面は２手前から
				if (x == history_[i].hashKey_) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Static exchange evaluation of m. Both sides keep recapturing on the target with their
		/// least valuable attacker, and record[n] holds the running balance for the side making
		/// capture n. The backward pass then lets each side stop when going on would lose. Values
		/// come from EvaluationFunction.material_.
		/// </summary>
		public int See(Move m) {
			Bitboard attackers, occupied;
			int p, s, t, to, from, promotion, opp;
			int[] record = new int[Square.NB];

			int n = 0;
			opp = turn_;

			m.Get(out from, out to, out promotion);

			t = from;
			p = EvaluationFunction.material_[types_[from]];
			record[n] = EvaluationFunction.material_[types_[to]];
			occupied = occupied_[Color.ALL];
			occupied.Clear(from);

			// Each round flips the side, computes the balance if that side takes the piece now on
			// the target, and finds its cheapest attacker under the reduced occupancy, which
			// brings sliders behind earlier capturers into play.
			while (true) {
				n++;
				opp = Color.Flip(opp);
				record[n] = p - record[n - 1];
				attackers = AttacksTo(to, opp, occupied) & occupied;
				p = EvaluationFunction.material_[Piece.KING] + 1;

				int i;
				while (attackers.PopLSB(out i)) {
					s = EvaluationFunction.material_[types_[i]];
					if (s < p) {
						p = s;
						t = i;
					}
				}
				// Stops when the side has no attacker (p is still above the king value), or when
				// only its king could capture and the other side still defends the square.
				if (p > EvaluationFunction.material_[Piece.KING] || (p == EvaluationFunction.material_[Piece.KING] && (AttacksTo(to, Color.Flip(opp), occupied) & occupied).IsNotZero())) {
					break;
				}
				occupied.Clear(t);
			}

			// Trace for a pawn taking a knight that one pawn defends, with values P and N.
			// record[0] = N, record[1] = P - N, the defender recaptures, and the mover has no
			// attacker left. The pass then sets record[0] = min(N, N - P) = N - P. The entry at
			// the final n is never read, because of the pre-decrement.
			while (--n >= 1) {
				if (-record[n - 1] < record[n]) {
					record[n - 1] = -record[n];
				}
			}

			return record[0];
		}

		/// <summary>
		/// Draws the board from rank 8 down, one cell per square. It then appends the key, side,
		/// fullmove number, fifty-move counter, castling rights, en passant square and the legal
		/// move list, running a full move generation each time.
		/// </summary>
		public override string ToString() {
			string result = String.Empty;
			string pn;

			// draw board
			for (int rank = Rank.R8; rank >= Rank.R1; rank--) {
				result += "|";
				for (int file = File.A; file <= File.H; file++) {
					int sq = Square.Parse(file, rank);
					if (Piece.ToFEN(out pn, IsColor(sq, Color.WHITE) ? Color.WHITE : Color.BLACK, types_[sq])) {
						result += pn + "|";
					}
					else {
						result += " |"; // blank
					}
				}
				result += "\n";
			}

			List<Move> list;
			GenerateMoves(out list);

			result += "hash key:" + hashKey_ + "\n";
			result += "active color:" + Color.ToString(turn_) + "\n";
			result += "ply:" + (ply_ + 1) / 2 + "\n";
			result += "50-move rule:" + fiftyMoveRulePly_ + "\n";
			result += "castling:";
			if (castlingState_.wOO_) result += "K";
			if (castlingState_.wOOO_) result += "Q";
			if (castlingState_.bOO_) result += "k";
			if (castlingState_.bOOO_) result += "q";
			result += "\n";
			result += "enpassant:" + (Square.IsLegal(enpassantSq_) ? Square.ToFEN(enpassantSq_) : String.Empty) + "\n";
			result += "legal moves(" + list.Count + "):" + Move.ListToString(ref list) + "\n";

			return result;
		}

		/// <summary>
		/// Builds a FEN string prefixed with "fen ", run-length coding the empty squares of each
		/// rank. When the result equals STARTPOS it returns "startpos" instead, which StartPosition
		/// expands back.
		/// </summary>
		public string ToFEN() {
			string fen = "fen ", s;
			string pn;

			for (int rank = Rank.R8; rank >= Rank.R1; rank--) {
				int offset = 0;

				for (int file = File.A; file <= File.H; file++) {
					int sq = Square.Parse(file, rank);
					// Squares not marked white are looked up as black. Empty squares get no symbol
					// from Piece.ToFEN and only add to offset.
					int color = IsColor(sq, Color.WHITE) ? Color.WHITE : Color.BLACK;

					if (Piece.ToFEN(out pn, color, types_[sq])) {
						if (offset >= 1) {
							fen += offset;
							offset = 0;
						}
						fen += pn;
					}
					else {
						offset++;
					}
				}
				if (offset >= 1) {
					fen += offset;
				}
				if (rank >= Rank.R2) {
					fen += "/";
				}
			}

			fen += " " + (turn_ == Color.WHITE ? "w" : "b");

			//castling
			s = String.Empty;
			if (castlingState_.wOO_) s += "K";
			if (castlingState_.wOOO_) s += "Q";
			if (castlingState_.bOO_) s += "k";
			if (castlingState_.bOOO_) s += "q";
			if (s == String.Empty) {
				fen += " -";
			}
			else {
				fen += " " + s;
			}

			//enpassant
			fen += " ";
			if (Square.IsLegal(enpassantSq_)) {
				fen += Square.ToFEN(enpassantSq_);
			}
			else {
				fen += "-";
			}

			// The fifty-move field is written in plies, and the fullmove number is (ply_ + 1) / 2,
			// so ply_ 3 gives 2.
			fen += " " + fiftyMoveRulePly_;
			fen += " " + (ply_ + 1) / 2;

			if (fen == STARTPOS) {
				fen = "startpos";
			}

			return fen;
		}

		/// <summary>
		/// RemovePiece and PutPiece update types_, the per-color and per-type bitboards and the
		/// hash, but not occupied_[Color.ALL]; callers rebuild it after all changes of a move.
		/// </summary>
		void RemovePiece(int player, int type, int from) {
			pieces_[player, type].Clear(from);
			occupied_[player].Clear(from);
			types_[from] = Piece.NULL;
			hashKey_ ^= Zobrist.square_[player, type, from];
		}

		void PutPiece(int player, int type, int to) {
			pieces_[player, type].Set(to);
			occupied_[player].Set(to);
			types_[to] = type;
			hashKey_ ^= Zobrist.square_[player, type, to];
		}

		/// <summary>
		/// Maps a castling king move to the rook's from and to squares; any other pair leaves both
		/// at Square.NN.
		/// </summary>
		void CastlingRookSquare(int from, int to, out int rf, out int rt) {
			rf = rt = Square.NN;

			if (from == Square.E1) {
				if (to == Square.G1) {
					rf = Square.H1;
					rt = Square.F1;
				}
				else if (to == Square.C1) {
					rf = Square.A1;
					rt = Square.D1;
				}
			}
			else if (from == Square.E8) {
				if (to == Square.G8) {
					rf = Square.H8;
					rt = Square.F8;
				}
				else if (to == Square.C8) {
					rf = Square.A8;
					rt = Square.D8;
				}
			}
		}

		/// <summary>
		/// Generates king steps to unattacked squares in dest. In EVASION it also collects the
		/// checkers, drops squares still on a checking slider's line, and narrows dest so the other
		/// generators only block or capture. Attacked sees the king still on its square, so line
		/// squares behind it must be removed separately.
		/// </summary>
		void AddKingMoves(ref List<Move> list, ref Bitboard dest, Phase phase, out Bitboard checkers) {
			int from, to;
			Bitboard moves;
			int active = turn_;
			int opp = Color.Flip(active);

			checkers = new Bitboard();
			checkers.Clear();

			from = pieces_[active, Piece.KING].LSB();
			moves = Bitboard.kingAttacks_[from] & dest;

			if (phase == Phase.EVASION) {
				checkers = AttacksTo(from, opp);

				Bitboard movable, dest2;
				EvadeSlidingPieces(from, checkers, out movable, out dest2);

				moves &= movable;
				dest = dest & dest2;
			}

			while (moves.PopLSB(out to)) {
				if (!Attacked(to, opp)) {
					Move.Add(from, to, ref list);
				}
			}
		}

		/// <summary>
		/// A pinned piece keeps only targets in Bitboard.pin_ for the king and its own square.
		/// </summary>
		void AddQRBNMoves(int type, ref List<Move> list, Bitboard pinned, Bitboard dest) {
			int from, to;
			int active = turn_;
			int kingSq = pieces_[active, Piece.KING].LSB();
			Bitboard ps = pieces_[active, type];
			Bitboard moves;

			while (ps.PopLSB(out from)) {
				moves = Bitboard.PieceAttacks(type, active, from, occupied_[Color.ALL]) & dest;

				if (pinned.IsOne(from)) {
					moves &= Bitboard.pin_[kingSq, from];
				}
				while (moves.PopLSB(out to)) {
					Move.Add(from, to, ref list);
				}
			}
		}

		/// <summary>
		/// Non-promoting pawn moves only: pawns on the rank before promotion are masked out here
		/// and handled by AddPromotion.
		/// </summary>
		void AddPawnMoves(ref List<Move> list, Bitboard pinned, Bitboard dest) {
			int from, to;
			int active = turn_;
			Bitboard all = occupied_[Color.ALL];
			Bitboard opp = occupied_[Color.Flip(active)];
			int kingSq = pieces_[active, Piece.KING].LSB();
			Bitboard ps = pieces_[active, Piece.PAWN]
						  & (active == Color.WHITE ? ~Bitboard.rankMask_[Square.E7] : ~Bitboard.rankMask_[Square.E2]);

			// forward
			while (ps.PopLSB(out from)) {
				to = from + (active == Color.WHITE ? Square.D_NN : Square.D_SS);
				// The double step is tried only when the single-step square is empty. It reuses
				// the same pin test, since both squares lie on the pawn's file.
				if (!all.IsOne(to)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(to)) {
						if (dest.IsOne(to)) {
							Move.Add(from, to, ref list);
						}
						if (Square.GetRank(from) == (active == Color.WHITE ? Rank.R2 : Rank.R7)) {
							int doubleStep = from + (active == Color.WHITE ? Square.D_N2 : Square.D_S2);
							if (!all.IsOne(doubleStep) && dest.IsOne(doubleStep)) {
								Move.Add(from, doubleStep, ref list);
							}
						}
					}
				}

				// capture
				to--;
				// Stepping to one less than the push square, then two more, gives the two diagonal
				// targets; the file checks stop them from wrapping to the other board edge.
				if (Square.GetFile(from) >= File.B && opp.IsOne(to) && dest.IsOne(to)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(to)) {
						Move.Add(from, to, ref list);
					}
				}
				to += 2;
				if (Square.GetFile(from) <= File.G && opp.IsOne(to) && dest.IsOne(to)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(to)) {
						Move.Add(from, to, ref list);
					}
				}
			}
		}

		/// <summary>
		/// Pushes and captures onto the last rank, each adding four moves, one per promotion type.
		/// </summary>
		void AddPromotion(ref List<Move> list, Bitboard pinned, Bitboard dest) {
			int from, to;
			int active = turn_;
			Bitboard all = occupied_[Color.ALL];
			Bitboard opp = occupied_[Color.Flip(turn_)];
			int kingSq = pieces_[active, Piece.KING].LSB();
			Bitboard ps = pieces_[active, Piece.PAWN] & (active == Color.WHITE ? Bitboard.rankMask_[Square.E7] : Bitboard.rankMask_[Square.E2]);

			while (ps.PopLSB(out from)) {
				to = from + (active == Color.WHITE ? Square.D_NN : Square.D_SS);
				if (!all.IsOne(to) && dest.IsOne(to)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(to)) {
						Move.Add(from, to, Piece.QUEEN, ref list);
						Move.Add(from, to, Piece.ROOK, ref list);
						Move.Add(from, to, Piece.BISHOP, ref list);
						Move.Add(from, to, Piece.KNIGHT, ref list);
					}
				}
				to--;
				if (Square.GetFile(from) >= File.B && opp.IsOne(to) && dest.IsOne(to)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(to)) {
						Move.Add(from, to, Piece.QUEEN, ref list);
						Move.Add(from, to, Piece.ROOK, ref list);
						Move.Add(from, to, Piece.BISHOP, ref list);
						Move.Add(from, to, Piece.KNIGHT, ref list);
					}
				}
				to += 2;
				if (Square.GetFile(from) <= File.G && opp.IsOne(to) && dest.IsOne(to)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(to)) {
						Move.Add(from, to, Piece.QUEEN, ref list);
						Move.Add(from, to, Piece.ROOK, ref list);
						Move.Add(from, to, Piece.BISHOP, ref list);
						Move.Add(from, to, Piece.KNIGHT, ref list);
					}
				}
			}
		}

		/// <summary>
		/// The captured pawn stands behind the en passant square as seen from the mover. In EVASION
		/// the move is kept when dest holds either square, which covers capturing a checking pawn.
		/// </summary>
		void AddEnpassant(ref List<Move> list, Bitboard pinned, Bitboard dest) {
			Bitboard ps, occ;
			int eps, active, opp, kingSq, from;

			eps = enpassantSq_;
			active = turn_;
			opp = Color.Flip(active);
			kingSq = pieces_[active, Piece.KING].LSB();

			if (Square.IsLegal(eps) && (dest.IsOne(eps) || dest.IsOne(eps + (active == Color.WHITE ? Square.D_SS : Square.D_NN)))) {
				ps = pieces_[active, Piece.PAWN] & Bitboard.pawnCaptureAttacks_[opp, eps];
				while (ps.PopLSB(out from)) {
					if (!pinned.IsOne(from) || Bitboard.pin_[kingSq, from].IsOne(eps)) {
						// Simulates the board after the capture: the capturing pawn is on the en
						// passant square and both pawns are gone from their rank. The move is
						// rejected if a slider then attacks the king, which catches rank pins that
						// GetPinned cannot see.
						occ = occupied_[Color.ALL] | Bitboard.Parse(eps);
						occ = occ & ~Bitboard.Parse(from) & ~Bitboard.Parse(eps + (active == Color.WHITE ? Square.D_SS : Square.D_NN));
						if (!AttackedQRB(kingSq, opp, occ)) {
							Move.Add(from, eps, ref list);
						}
					}
				}
			}
		}

		/// <summary>
		/// Generated only outside EVASION, so the king is not in check when castling. The squares
		/// between king and rook must be empty, and the squares the king crosses and lands on must
		/// be unattacked.
		/// </summary>
		void AddCastling(ref List<Move> list, Bitboard dest, Phase phase) {
			int active = turn_;
			int opp = Color.Flip(active);
			int from = pieces_[active, Piece.KING].LSB();

			if (phase != Phase.EVASION) {
				if (active == Color.WHITE) {
					if (castlingState_.wOO_ && types_[Square.F1] == Piece.NULL && types_[Square.G1] == Piece.NULL && !Attacked(Square.F1, opp) && !Attacked(Square.G1, opp) && dest.IsOne(Square.G1)) {
						Move.Add(from, Square.G1, ref list);
					}
					if (castlingState_.wOOO_ && types_[Square.B1] == Piece.NULL && types_[Square.C1] == Piece.NULL && types_[Square.D1] == Piece.NULL && !Attacked(Square.C1, opp) && !Attacked(Square.D1, opp) && dest.IsOne(Square.C1)) {
						Move.Add(from, Square.C1, ref list);
					}
				}
				else {
					if (castlingState_.bOO_ && types_[Square.F8] == Piece.NULL && types_[Square.G8] == Piece.NULL && types_[Square.F8] == Piece.NULL && !Attacked(Square.F8, opp) && !Attacked(Square.G8, opp) && dest.IsOne(Square.G8)) {
						Move.Add(from, Square.G8, ref list);
					}
					if (castlingState_.bOOO_ && types_[Square.B8] == Piece.NULL && types_[Square.C8] == Piece.NULL && types_[Square.D8] == Piece.NULL && !Attacked(Square.C8, opp) && !Attacked(Square.D8, opp) && dest.IsOne(Square.C8)) {
						Move.Add(from, Square.C8, ref list);
					}
				}
			}
		}

		/// <summary>
		/// movable starts full and loses the pin_ squares of each checking slider, except the
		/// slider's own square. dest is narrowed to interpolation_ between king and slider. With no
		/// slider checking, dest becomes just the checker's square, so non-king pieces may only
		/// capture it.
		/// </summary>
		void EvadeSlidingPieces(int kingSq, Bitboard checkers, out Bitboard movable, out Bitboard dest) {
			Bitboard b;
			int from;
			bool sliderChecks = false;
			int active = turn_;
			int opp = Color.Flip(active);

			movable = new Bitboard();
			movable.Set();
			dest = new Bitboard();
			dest.Set();

			b = (Bitboard.rankMask_[kingSq] | Bitboard.fileMask_[kingSq])
				 & checkers & (pieces_[opp, Piece.ROOK] | pieces_[opp, Piece.QUEEN]);

			while (b.PopLSB(out from)) {
				movable = movable & (~Bitboard.pin_[kingSq, from] | Bitboard.Parse(from));
				dest = dest & Bitboard.interpolation_[kingSq, from];
				sliderChecks = true;
			}

			b = (Bitboard.diagMask_[kingSq] | Bitboard.antiDiagMask_[kingSq])
				   & checkers & (pieces_[opp, Piece.BISHOP] | pieces_[opp, Piece.QUEEN]);

			while (b.PopLSB(out from)) {
				movable = movable & (~Bitboard.pin_[kingSq, from] | Bitboard.Parse(from));
				dest = dest & Bitboard.interpolation_[kingSq, from];
				sliderChecks = true;
			}

			if (!sliderChecks) {
				dest = dest & Bitboard.Parse(checkers.LSB());
			}
		}
	}
}
