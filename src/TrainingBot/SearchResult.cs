namespace TrainingBot {
	using System.Collections.Generic;

	internal class SearchResult {
		/// <summary>
		/// The best line, best move first; empty when there is no legal move.
		/// </summary>
		public List<Move> pv_ = new List<Move>();
	}
}
