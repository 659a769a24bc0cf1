// A user of the game-server stand-in: made by sign-up, kept in memory.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class Account
	{
		public string Id, Name, Password, Uuid, Session, Email = "";
		public float Rating = 1500;
		public int Streak, Wins, Losses, Draws, GamesToday;
		public string Day = "";
		public DateTime Premium = DateTime.UnixEpoch;
		public Dictionary<string, object> Config = new Dictionary<string, object>();
		public Dictionary<string, float[]> Against = new Dictionary<string, float[]>();
		public HashSet<string> Friends = new HashSet<string>(), Requests = new HashSet<string>();
		public LineConn Notice;
		public string State = "init";

		public string Presence() { return Notice == null ? "logoff" : State == "game" ? "game" : "online"; }

		public object Info(string state = null)
		{
			return new { user_id = Id, name = Name, rating = (int)Rating, state = state ?? Presence() };
		}
	}
}
