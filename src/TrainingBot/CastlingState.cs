/*
 * Tracks the four castling rights. Update removes a right when a move leaves the king or rook home
 * square, or lands on the opponent's rook corner. ToInt packs the rights into 0 to 15.
 */
namespace TrainingBot {
	internal struct CastlingState {
		public bool wOO_;
		public bool wOOO_;
		public bool bOO_;
		public bool bOOO_;

		public void Set() {
			this.wOO_ = this.wOOO_ = this.bOO_ = this.bOOO_ = true;
		}

		public void Clear() {
			this.wOO_ = this.wOOO_ = this.bOO_ = this.bOOO_ = false;
		}

		/// <summary>
		/// Example: only white short and black long remain gives 8 + 1 = 9.
		/// </summary>
		public int ToInt() {
			return (this.wOO_ ? 8 : 0) + (this.wOOO_ ? 4 : 0) + (this.bOO_ ? 2 : 0) + (this.bOOO_ ? 1 : 0);
		}


		public void Update(int color, int from, int to) {
			if (color == (int)Side.White) {
				if (from == Square.e1) {
					this.wOO_ = this.wOOO_ = false;
				}
				else if (from == Square.h1) {
					this.wOO_ = false;
				}
				else if (from == Square.a1) {
					this.wOOO_ = false;
				}

				// A move onto the opponent's rook corner captures that rook, so the opponent loses
				// that right.
				if (to == Square.h8) {
					this.bOO_ = false;
				}
				else if (to == Square.a8) {
					this.bOOO_ = false;
				}
			}
			else {
				if (from == Square.e8) {
					this.bOO_ = this.bOOO_ = false;
				}
				else if (from == Square.h8) {
					this.bOO_ = false;
				}
				else if (from == Square.a8) {
					this.bOOO_ = false;
				}

				if (to == Square.h1) {
					this.wOO_ = false;
				}
				else if (to == Square.a1) {
					this.wOOO_ = false;
				}
			}
		}
	}
}
