// The TCP game/watch server of the stand-in: nonce and register, pairing by game mode, moves with clocks, draw offers,
// resignation and time-out, ratings, numbered lines resent on reconnect, and watchers of a game. A move's remaining
// seconds are read as a plain number (a move that gives another form is refused).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer
{
	public class GameService
	{
		readonly Server server;
		readonly List<Seat> waiting = new List<Seat>();
		readonly Random random = new Random();
		public readonly List<Match> Matches = new List<Match>();

		public GameService(Server server) { this.server = server; }

		public void Open(LineConn c)
		{
			c.Nonce = Server.NewId();
			c.Send("nonce " + c.Nonce);
		}

		public void Closed(LineConn c)
		{
			var seat = c.Owner as Seat;
			if (seat != null && seat.Conn == c) {
				seat.Conn = null;
				if (seat.Match == null) waiting.Remove(seat);
				else if (seat.Match.Result == null) seat.Match.Seats[1 - seat.Side].Send(ConnectionState(seat.Side, "tmp_unbind"));
			}
			var watched = c.Owner as Match;
			if (watched != null && watched.Watchers.Remove(c)) Audience(watched);
		}

		public void Tick()
		{
			foreach (var g in Matches.Where(m => m.Result == null && m.Left(m.Turn) < -2).ToList())
				End(g, g.Turn == 0 ? "black" : "white", "timeout");
		}

		public void Line(LineConn c, string line)
		{
			var w = line.Split(' ');
			var seat = c.Owner as Seat;
			int n;
			if (int.TryParse(w[0], out n)) {
				if (seat == null || n <= seat.LastIn) return;
				seat.LastIn = n;
				w = w.Skip(1).ToArray();
			}
			switch (w[0]) {
			case "register": Register(c, w); return;
			case "watch": Watch(c, w); return;
			case "comment":
				var text = server.Text("comments", w[1]);
				var watched = c.Owner as Match;
				if (text != null && watched != null) foreach (var x in watched.Watchers) x.Send("comment " + Server.Esc(text));
				return;
			}
			if (seat == null) return;
			var g = seat.Match;
			if (w[0] == "register_cancel" && g == null && waiting.Remove(seat)) seat.Send("register_cancel_ok");
			if (g == null || g.Result != null) return;
			var opponent = g.Seats[1 - seat.Side];
			switch (w[0]) {
			case "move":
				if (float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out _)) Move(g, seat, w[1]);
				break;
			case "drawoffer_request":
				if (g.DrawOffer == null) {
					g.DrawOffer = seat;
					opponent.Send("drawoffer_request");
				}
				break;
			case "drawoffer_response":
				if (g.DrawOffer == opponent) {
					g.DrawOffer = null;
					opponent.Send("drawoffer_response " + w[1]);
					if (w[1] == "accept") End(g, "draw", "drawoffer");
				}
				break;
			case "lose":
				if (w[1] == "resign" || w[1] == "timeout") End(g, seat.Side == 0 ? "black" : "white", w[1]);
				break;
			case "chat":
				var chat = server.Text("chats", w[1]);
				if (chat != null) g.Broadcast("chat " + (seat.Side == 0 ? "w" : "b") + " " + Server.Esc(chat));
				break;
			case "caissa":
				seat.Send("caissa ng unavailable");
				break;
			}
		}

		static string Error(string reason) { return "error " + Server.Esc(Server.Json(new { reason })); }

		// register <auth> <game_mode> <connect|reconnect> <bundle_version>
		void Register(LineConn c, string[] w)
		{
			var user = server.Auth(c, w[1]);
			if (user == null) {
				c.Send(Error("auth"));
				return;
			}
			Seat seat;
			if (w[3] == "reconnect") {
				seat = Matches.Where(m => m.Result == null).SelectMany(m => m.Seats).LastOrDefault(s => s.User == user && s.Mode == w[2]);
				if (seat == null) {
					c.Send(Error("no_reconnect_game"));
					return;
				}
				if (seat.Conn != null) seat.Conn.Owner = null;
				seat.Conn = c;
				c.Owner = seat;
				seat.Log.ForEach(c.Send);
				seat.Send(UserTime(seat.Match));
				seat.Match.Seats[1 - seat.Side].Send(ConnectionState(seat.Side, "reconnect"));
				return;
			}
			var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			if (user.Day != today) {
				user.Day = today;
				user.GamesToday = 0;
			}
			if (user.GamesToday >= (int)server.Data["daily_game_limit"] && user.Premium <= DateTime.UtcNow) {
				c.Send("alert " + Server.Esc(Server.Json(new { reason = "game_limit" })));
				return;
			}
			waiting.RemoveAll(s => s.User == user);
			seat = new Seat { User = user, Conn = c, Mode = w[2] };
			c.Owner = seat;
			var other = waiting.FirstOrDefault(s => s.Mode == seat.Mode);
			if (other == null) {
				waiting.Add(seat);
			} else {
				waiting.Remove(other);
				Start(other, seat);
			}
		}

		void Start(Seat a, Seat b)
		{
			if (random.Next(2) == 0) {
				var t = a;
				a = b;
				b = t;
			}
			var time = Regex.Match(a.Mode, @"(\d+):(\d+)");
			float start = time.Success ? int.Parse(time.Groups[1].Value) : 600;
			var g = new Match {
				Id = (Matches.Count + 1).ToString(), Mode = a.Mode, Seats = new[] { a, b }, Clock = new[] { start, start }, Initial = start,
				Inc = time.Success ? int.Parse(time.Groups[2].Value) : 0
			};
			Matches.Add(g);
			a.Side = 0;
			b.Side = 1;
			foreach (var s in g.Seats) {
				s.Match = g;
				s.User.GamesToday++;
			}
			Account W = a.User, B = b.User;
			foreach (var line in Players(g).Concat(new[] {
				"user_type w " + Strength(W, B) + " b " + Strength(B, W),
				"user_record_against_opponent w " + Record(W, B) + " b " + Record(B, W),
				"user_summary w " + Server.Esc(Summary(W)) + " b " + Server.Esc(Summary(B)),
				UserTime(g), "game_id " + g.Id, "game_start_time " + Server.Esc(g.Started.ToString("yyyy.MM.dd")),
				"caissa_possession 0", "game_start" }))
				g.Broadcast(line);
		}

		static IEnumerable<string> Players(Match g)
		{
			Account W = g.Seats[0].User, B = g.Seats[1].User;
			return new[] {
				"user_id w " + W.Id + " b " + B.Id, "user_name w " + Server.Esc(W.Name) + " b " + Server.Esc(B.Name),
				Ratings(g), "user_streak w " + W.Streak + " b " + B.Streak };
		}

		static string Ratings(Match g) { return "user_rating w " + Math.Round(g.Seats[0].User.Rating) + " b " + Math.Round(g.Seats[1].User.Rating); }
		static string UserTime(Match g) { return "user_time w " + Server.F(g.Left(0)) + " b " + Server.F(g.Left(1)); }
		static string Strength(Account me, Account them) { return them.Rating > me.Rating + 100 ? "hard" : them.Rating < me.Rating - 100 ? "easy" : "normal"; }

		static string Record(Account me, Account them)
		{
			float[] r;
			return Server.F(me.Against.TryGetValue(them.Id, out r) ? r[1] / r[0] : 0, 3);
		}

		static string Summary(Account a)
		{
			return string.Format("Rating {0}\nWins {1} / Losses {2} / Draws {3}", Math.Round(a.Rating), a.Wins, a.Losses, a.Draws);
		}

		static string ConnectionState(int side, string state)
		{
			return "connection_state w " + (side == 0 ? state : "bind") + " b " + (side == 1 ? state : "bind");
		}

		void Move(Match g, Seat seat, string move)
		{
			if (seat.Side != g.Turn) return;
			float left = g.Left(seat.Side) + g.Inc;
			if (!g.Rules.Play(move)) return;
			g.Clock[seat.Side] = left;
			g.TurnStart = DateTime.UtcNow;
			g.Moves.Add(move);
			g.Times.Add(left);
			if (g.DrawOffer != seat) g.DrawOffer = null;
			var line = "move " + move + " " + Server.F(left);
			g.Seats[1 - seat.Side].Send(line);
			foreach (var x in g.Watchers) x.Send(line);
			if (g.Inc > 0) g.Broadcast("user_add_time w " + (seat.Side == 0 ? g.Inc : 0) + " b " + (seat.Side == 1 ? g.Inc : 0));
			g.Broadcast(UserTime(g));
			var end = g.Rules.End();
			if (end != null) End(g, end.Split(' ')[0], end.Split(' ')[1]);
		}

		void End(Match g, string result, string reason)
		{
			g.Clock[g.Turn] = g.Left(g.Turn);
			g.Result = result;
			g.Reason = reason;
			Account W = g.Seats[0].User, B = g.Seats[1].User;
			float score = result == "white" ? 1 : result == "black" ? 0 : 0.5f;
			float change = 32 * (score - 1 / (1 + (float)Math.Pow(10, (B.Rating - W.Rating) / 400)));
			W.Rating += change;
			B.Rating -= change;
			Score(W, B, score);
			Score(B, W, 1 - score);
			g.Broadcast("game_end " + result + " " + reason);
			g.Broadcast(Ratings(g));
		}

		static void Score(Account a, Account them, float score)
		{
			if (score == 1) a.Wins++;
			else if (score == 0) a.Losses++;
			else a.Draws++;
			a.Streak = score == 1 ? a.Streak + 1 : 0;
			float[] r;
			if (!a.Against.TryGetValue(them.Id, out r)) a.Against[them.Id] = r = new float[2];
			r[0]++;
			r[1] += score;
		}

		// watch <game_id> <auth> <bundle_version>; game "0" is the latest running game. Watchers get plain lines.
		void Watch(LineConn c, string[] w)
		{
			if (server.Auth(c, w[2]) == null) {
				c.Send(Error("auth"));
				return;
			}
			var g = w[1] == "0" ? Matches.LastOrDefault(m => m.Result == null) ?? Matches.LastOrDefault() : Matches.FirstOrDefault(m => m.Id == w[1]);
			if (g == null) {
				c.Send(Error("no_game"));
				return;
			}
			c.Owner = g;
			var lines = Players(g).Concat(new[] {
				"game_id " + g.Id, "game_start_time " + Server.Esc(g.Started.ToString("yyyy.MM.dd")),
				"game_state " + (g.Result == null ? "live" : "end"), "position startpos moves " + string.Join(" ", g.Moves),
				"times " + Server.F(g.Initial) + " " + Server.F(g.Initial) + string.Concat(g.Times.Select(t => " " + Server.F(t))),
				UserTime(g), "game_start" }).ToList();
			if (g.Moves.Count == 0) lines.RemoveAll(l => l.StartsWith("times")); // the watcher takes times only after a move
			if (g.Result != null) lines.Add("game_end " + g.Result + " " + g.Reason);
			lines.ForEach(c.Send);
			g.Watchers.Add(c);
			Audience(g);
		}

		static void Audience(Match g)
		{
			foreach (var x in g.Watchers) x.Send("audience " + g.Watchers.Count);
		}
	}
}
