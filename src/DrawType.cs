/// <summary>
/// Why a game was drawn; the lower-cased names are the reasons the server sends ("rule50" also means FiftyMoveRule).
/// </summary>
public enum DrawType {
	FiftyMoveRule, Repetition, BookDraw, DrawOffer, Stalemate, Unbind, Timeout
}
