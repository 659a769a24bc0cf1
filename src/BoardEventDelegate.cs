// What the board asks and tells the game controller about the player's taps and drags.
using Chess;

public interface BoardEventDelegate {
	bool CanBoardMove( Coordinate from );
	bool CanBoardMove( Coordinate from, Coordinate to );
	void DidBoardSelect( Coordinate co );
	void DidBoardMove( Coordinate from, Coordinate to, bool manual );
	void DidBoardCancelSelect();
}
