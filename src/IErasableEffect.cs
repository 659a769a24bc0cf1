// A board effect that BoardEffect starts when it puts it on the board and asks to erase itself.
public interface IErasableEffect {
	void Set();
	void Erase();
}
