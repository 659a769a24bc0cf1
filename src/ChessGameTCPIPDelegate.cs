// Receiver of the game/watch server's commands, as ChessGameTCPIP parses them.
using VelteVia;

/// <summary>
/// Adds to the connection events one callback per game or watch command: user data, clocks, moves,
/// positions, offers, effects, game start and end, Caissa replies, score, comments, audience,
/// alerts, errors, chat and nonce.
/// </summary>
public interface ChessGameTCPIPDelegate : GameTCPIPDelegate
{
	/// <summary>
	/// The three overloads carry a w and b pair for the item cmd, typed as string, int or float.
	/// </summary>
	void RecvUserData(string cmd, string w, string b);
	void RecvUserData(string cmd, int w, int b);
	void RecvUserData(string cmd, float w, float b);
	void RecvTimes(float wtime, float btime, float[] times);
	void RecvMove(string move, float time);
	void RecvPosition(string position);
	void RecvRegisterCancelOK();
	void RecvDrawOfferRequest();
	void RecvDrawOfferResponse(bool accept);
	void RecvEffect(string id, string name, string category);
	void RecvGameID(string game_id);
	void RecvGameStart();
	void RecvGameState(string state);
	void RecvGameStartTime(string time);
	void RecvGameEnd(string result, string reason);
	/// <summary>
	/// ok tells how to read the second argument: a count on success, a reason otherwise.
	/// </summary>
	void RecvCaissa(bool ok, string count_or_reason);
	void RecvCaissaAddUp(bool ok, string count_or_reason);
	void RecvScore(int score, string type);
	void RecvCaissaPossession(int count);
	void RecvCaissaBestmove(string move, int remain_ply);
	void RecvComment(string comment);
	void RecvAudience(int count);
	void RecvAlert(JSONObject json);
	void RecvError(string reason);
	void RecvChat(string side, string text);
	void RecvNonce(string nonce);
}
