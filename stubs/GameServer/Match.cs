// A game on the game-server stand-in: its two seats (0 white, 1 black), moves, clocks, result and watchers.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class Match
	{
		public string Id, Mode, Result, Reason;
		public DateTime Started = DateTime.Now, TurnStart = DateTime.UtcNow;
		public Seat[] Seats;
		public readonly Rules Rules = new Rules();
		public readonly List<string> Moves = new List<string>();
		public readonly List<float> Times = new List<float>();
		public float[] Clock;
		public float Initial, Inc;
		public Seat DrawOffer;
		public readonly List<LineConn> Watchers = new List<LineConn>();

		public int Turn { get { return Rules.White ? 0 : 1; } }

		public float Left(int side)
		{
			return Result == null && side == Turn ? Clock[side] - (float)(DateTime.UtcNow - TurnStart).TotalSeconds : Clock[side];
		}

		// Numbered to both players, plain to the watchers.
		public void Broadcast(string line)
		{
			foreach (var s in Seats) s.Send(line);
			foreach (var w in Watchers) w.Send(line);
		}
	}
}
