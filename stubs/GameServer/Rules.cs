// Chess rules for the game-server stand-in: plays coordinate moves (e2e4, e7e8q) legally and tells how a game ended.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class Rules
	{
		static readonly int[] Knight = { 1, 2, 2, 1, -1, 2, -2, 1, 1, -2, 2, -1, -1, -2, -2, -1 };
		static readonly int[] Diagonal = { 1, 1, 1, -1, -1, 1, -1, -1 };
		static readonly int[] Straight = { 1, 0, -1, 0, 0, 1, 0, -1 };
		static readonly int[] All = Diagonal.Concat(Straight).ToArray();

		char[] b = "RNBQKBNRPPPPPPPP................................pppppppprnbqkbnr".ToCharArray();
		public bool White = true;
		string castle = "KQkq";
		int ep = -1, half;
		readonly List<string> keys = new List<string>();

		public Rules() { keys.Add(Key()); }
		Rules(Rules r) { b = (char[])r.b.Clone(); White = r.White; castle = r.castle; ep = r.ep; half = r.half; }

		string Key() { return new string(b) + White + castle + ep; }
		static bool Own(char c, bool white) { return c != '.' && char.IsUpper(c) == white; }
		static bool On(int x, int y) { return x >= 0 && x < 8 && y >= 0 && y < 8; }
		static string Sq(int i) { return "" + (char)('a' + i % 8) + (char)('1' + i / 8); }
		static int Idx(string m, int at) { return (m[at] - 'a') + 8 * (m[at + 1] - '1'); }
		int King(bool white) { return Array.IndexOf(b, white ? 'K' : 'k'); }

		bool Attacked(int sq, bool byWhite)
		{
			int x = sq % 8, y = sq / 8, py = y - (byWhite ? 1 : -1);
			Func<int[], string, bool, bool> hit = (dirs, pieces, slide) => {
				for (int i = 0; i < dirs.Length; i += 2)
					for (int s = 1; On(x + dirs[i] * s, y + dirs[i + 1] * s); s++) {
						char c = b[(y + dirs[i + 1] * s) * 8 + x + dirs[i] * s];
						if (c == '.' && slide) continue;
						if (Own(c, byWhite) && pieces.IndexOf(char.ToUpper(c)) >= 0) return true;
						break;
					}
				return false;
			};
			for (int dx = -1; dx <= 1; dx += 2)
				if (On(x + dx, py) && b[py * 8 + x + dx] == (byWhite ? 'P' : 'p')) return true;
			return hit(Knight, "N", false) || hit(All, "K", false) || hit(Diagonal, "BQ", true) || hit(Straight, "RQ", true);
		}

		IEnumerable<string> Pseudo()
		{
			for (int f = 0; f < 64; f++) {
				char c = b[f], u = char.ToUpper(c);
				if (!Own(c, White)) continue;
				int x = f % 8, y = f / 8, d = White ? 8 : -8;
				var targets = new List<int>();
				if (u == 'P') {
					if (b[f + d] == '.') {
						targets.Add(f + d);
						if (y == (White ? 1 : 6) && b[f + 2 * d] == '.') targets.Add(f + 2 * d);
					}
					for (int dx = -1; dx <= 1; dx += 2)
						if (On(x + dx, y) && (f + d + dx == ep || Own(b[f + d + dx], !White))) targets.Add(f + d + dx);
				} else {
					int[] dirs = u == 'N' ? Knight : u == 'B' ? Diagonal : u == 'R' ? Straight : All;
					bool slide = u == 'B' || u == 'R' || u == 'Q';
					for (int i = 0; i < dirs.Length; i += 2)
						for (int s = 1; On(x + dirs[i] * s, y + dirs[i + 1] * s); s++) {
							int t = (y + dirs[i + 1] * s) * 8 + x + dirs[i] * s;
							if (Own(b[t], White)) break;
							targets.Add(t);
							if (b[t] != '.' || !slide) break;
						}
					int r = White ? 0 : 56;
					if (u == 'K' && f == r + 4 && !Attacked(f, !White)) {
						if (castle.Contains(White ? 'K' : 'k') && b[r + 5] == '.' && b[r + 6] == '.' && !Attacked(r + 5, !White)) targets.Add(r + 6);
						if (castle.Contains(White ? 'Q' : 'q') && b[r + 3] == '.' && b[r + 2] == '.' && b[r + 1] == '.' && !Attacked(r + 3, !White)) targets.Add(r + 2);
					}
				}
				foreach (int t in targets)
					if (u == 'P' && (t / 8 == 0 || t / 8 == 7)) foreach (char p in "qrbn") yield return Sq(f) + Sq(t) + p;
					else yield return Sq(f) + Sq(t);
			}
		}

		void Apply(string m)
		{
			int f = Idx(m, 0), t = Idx(m, 2);
			char c = b[f], u = char.ToUpper(c);
			bool capture = b[t] != '.';
			if (u == 'P' && t == ep) { b[t + (White ? -8 : 8)] = '.'; capture = true; }
			if (u == 'K' && Math.Abs(t - f) == 2) {
				int rook = t > f ? f + 3 : f - 4;
				b[(f + t) / 2] = b[rook];
				b[rook] = '.';
			}
			b[t] = m.Length > 4 ? (White ? char.ToUpper(m[4]) : m[4]) : c;
			b[f] = '.';
			ep = u == 'P' && Math.Abs(t - f) == 16 ? (f + t) / 2 : -1;
			half = u == 'P' || capture ? 0 : half + 1;
			foreach (var (sq, lost) in new[] { (4, "KQ"), (0, "Q"), (7, "K"), (60, "kq"), (56, "q"), (63, "k") })
				if (f == sq || t == sq) castle = string.Concat(castle.Where(k => lost.IndexOf(k) < 0));
			White = !White;
		}

		IEnumerable<string> Legal()
		{
			return Pseudo().Where(m => {
				var next = new Rules(this);
				next.Apply(m);
				return !next.Attacked(next.King(White), !White);
			});
		}

		public bool Play(string move)
		{
			if (!Legal().Contains(move)) return false;
			Apply(move);
			keys.Add(Key());
			return true;
		}

		// "<white|black|draw> <reason>" once the side to move can play no more, else null.
		public string End()
		{
			if (!Legal().Any()) return Attacked(King(White), !White) ? (White ? "black" : "white") + " checkmate" : "draw stalemate";
			var rest = b.Where(c => c != '.' && char.ToUpper(c) != 'K').Select(char.ToUpper).ToList();
			if (rest.Count <= 1 && !rest.Any(c => "PRQ".IndexOf(c) >= 0)) return "draw bookdraw";
			if (half >= 100) return "draw rule50";
			if (keys.Count(k => k == Key()) >= 3) return "draw repetition";
			return null;
		}
	}
}
