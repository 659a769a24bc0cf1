namespace TrainingBot {
	/// <summary>
	/// Same numbers as Color.WHITE and Color.BLACK.
	/// </summary>
	internal enum Side {
		White = 0, Black = 1
	}
}
