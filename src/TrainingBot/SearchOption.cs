namespace TrainingBot {
	/// <summary>
	/// "go" options: depth in plies, node limit (0 = none), random spread in centipawns.
	/// </summary>
	internal struct SearchOption {
		public int depth_;
		public ulong nodes_;
		public int rand_;

		public void Clear() {
			depth_ = 4;
			nodes_ = 0;
			rand_ = 0;
		}
	}
}
