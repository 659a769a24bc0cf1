/*
 * Chooses a move by iterative deepening. Each depth runs alpha-beta over every root move, and its
 * leaves go to a quiescence search that follows only captures and promotions, scored by
 * EvaluationFunction. From depth two on, CountNode stops the search once option.nodes_ is passed.
 */
namespace TrainingBot {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Iterative deepening alpha-beta with a capture search at the leaves.
	/// </summary>
	internal class Search {
		const int INFINITE = 1000000;
		const int MATE = 100000;

		Board board_;
		ulong nodes_;
		ulong nodeLimit_;
		bool stop_;
		Random random_ = new Random();

		/// <summary>
		/// Each root move gets a random bonus of 0 to rand_ centipawns, so moves that score
		/// within rand_ of the best may be chosen. The board is left as it was.
		/// </summary>
		public void IterativeDeeping(Board board, SearchOption option, out SearchResult result) {
			result = new SearchResult();
			board_ = board;
			nodes_ = 0;
			nodeLimit_ = 0;
			stop_ = false;

			List<Move> moves;
			board.GenerateMoves(out moves);
			int[] bonus = new int[moves.Count];
			for (int i = 0; i < bonus.Length; i++) {
				bonus[i] = random_.Next(Math.Max(0, option.rand_) + 1);
			}

			for (int depth = 1; depth <= Math.Max(1, option.depth_) && !stop_; depth++) {
				// The first iteration always finishes, so a legal move is always found.
				nodeLimit_ = depth > 1 ? option.nodes_ : 0;
				int best = -INFINITE, bestIndex = -1;
				List<Move> bestPv = null;

				for (int i = 0; i < moves.Count; i++) {
					List<Move> pv = new List<Move>();
					// A move must beat best minus its own bonus, which compares its value plus
					// bonus with the best bonus-adjusted score. Example: best 50 and bonus[i] 10
					// give alpha 40; a value of 45 passes, and best becomes 55.
					int alpha = bestPv == null ? -INFINITE : best - bonus[i];
					board.Next(moves[i]);
					int value = -AlphaBeta(depth - 1, -INFINITE, -alpha, 1, pv);
					board.Prev();
					// The interrupted move is dropped, but the best of the moves already finished
					// in this iteration still becomes the result below.
					if (stop_) {
						break;
					}
					if (value > alpha) {
						best = value + bonus[i];
						bestIndex = i;
						pv.Insert(0, moves[i]);
						bestPv = pv;
					}
				}

				if (bestPv != null) {
					result.pv_ = bestPv;
					// Search the best move first in the next iteration.
					Move m = moves[bestIndex];
					int b = bonus[bestIndex];
					moves.RemoveAt(bestIndex);
					moves.Insert(0, m);
					// Shifts the bonuses before bestIndex up by one so they stay paired with their
					// moves: for bestIndex 2, b0 b1 b2 becomes b2 b0 b1.
					Array.Copy(bonus, 0, bonus, 1, bestIndex);
					bonus[0] = b;
				}
			}
		}

		int AlphaBeta(int depth, int alpha, int beta, int ply, List<Move> pv) {
			if (depth <= 0) {
				return Quiesce(alpha, beta, ply);
			}
			// Going past the node limit scores 0, and so do draws by the fifty-move rule, by
			// material or by repetition; Quiesce makes none of these draw checks.
			if (CountNode() || board_.IsFiftyMoveRule() || board_.IsMaterialDraw() || board_.IsRepetition2()) {
				return 0;
			}

			List<Move> moves;
			board_.GenerateMoves(out moves);
			if (moves.Count == 0) {
				// With no legal move, being in check is mate, scored closer to zero the deeper it
				// lies so that shorter mates are preferred; otherwise it is stalemate, scored 0.
				return board_.InCheck() ? -MATE + ply : 0;
			}
			Order(moves);

			List<Move> childPv = new List<Move>();
			foreach (Move m in moves) {
				childPv.Clear();
				board_.Next(m);
				int value = -AlphaBeta(depth - 1, -beta, -alpha, ply + 1, childPv);
				board_.Prev();
				if (stop_) {
					return 0;
				}
				if (value > alpha) {
					if (value >= beta) {
						return beta;
					}
					alpha = value;
					pv.Clear();
					pv.Add(m);
					pv.AddRange(childPv);
				}
			}
			return alpha;
		}

		int Quiesce(int alpha, int beta, int ply) {
			if (CountNode()) {
				return 0;
			}
			int stand = EvaluationFunction.Evaluate(board_);
			if (stand >= beta) {
				return beta;
			}
			if (stand > alpha) {
				alpha = stand;
			}

			List<Move> moves;
			board_.GenerateMoves(out moves);
			if (moves.Count == 0) {
				return board_.InCheck() ? -MATE + ply : 0;
			}
			// Only captures and promotions have a nonzero key, and the empty-list check above runs
			// first, so mate and stalemate are still found here.
			moves.RemoveAll(m => Key(m) == 0);
			Order(moves);

			foreach (Move m in moves) {
				board_.Next(m);
				int value = -Quiesce(-beta, -alpha, ply + 1);
				board_.Prev();
				if (stop_) {
					return 0;
				}
				if (value >= beta) {
					return beta;
				}
				if (value > alpha) {
					alpha = value;
				}
			}
			return alpha;
		}

		bool CountNode() {
			stop_ = stop_ || (nodeLimit_ > 0 && ++nodes_ > nodeLimit_);
			return stop_;
		}

		/// <summary>
		/// Captures (most valuable victim, then least valuable attacker) and promotions first.
		/// </summary>
		int Key(Move m) {
			int from, to, promotion;
			m.Get(out from, out to, out promotion);
			int key = Move.IsPromotion(promotion) ? EvaluationFunction.material_[promotion] : 0;
			if (board_.IsCapture(m)) {
				// Example: pawn takes queen gives 10*900 - 100/100 = 8999, and queen takes pawn
				// gives 10*100 - 900/100 = 991.
				key += 10 * EvaluationFunction.material_[board_.types_[to]] - EvaluationFunction.material_[board_.types_[from]] / 100;
			}
			return key;
		}

		void Order(List<Move> moves) {
			int[] keys = new int[moves.Count];
			for (int i = 0; i < keys.Length; i++) {
				// The key is negated because Array.Sort sorts in ascending order; the sort is not
				// stable, so moves with equal keys may change order.
				keys[i] = -Key(moves[i]);
			}
			Move[] array = moves.ToArray();
			Array.Sort(keys, array);
			moves.Clear();
			moves.AddRange(array);
		}
	}
}
