// Receiver of GameTCPIP's connection events and lines; every call comes on the Unity main thread.
public interface GameTCPIPDelegate
{
	void DidReceiveLine(string line);
	void DidConnect();
	void WillReconnect();
	void DidReconnect();
	void StartConnect();
	void DidDisconnect();
	void DidFailFirstConnect();
}
