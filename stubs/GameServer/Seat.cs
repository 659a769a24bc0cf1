// One registration on the game-server stand-in: a user waiting for or playing a match, with the numbered lines sent to it.
using System.Collections.Generic;

namespace GameServer
{
	public class Seat
	{
		public Account User;
		public LineConn Conn;
		public string Mode;
		public Match Match;
		public int Side, LastIn = -1;
		public readonly List<string> Log = new List<string>();

		public void Send(string line)
		{
			line = Log.Count + " " + line;
			Log.Add(line);
			if (Conn != null) Conn.Send(line);
		}
	}
}
