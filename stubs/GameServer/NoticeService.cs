// The TCP notice server of the stand-in: presence, friend challenges, telop, friend chat and user search.
// Every line is "<cmd_id> <command> <args>"; answers echo the request's cmd_id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class NoticeService
	{
		readonly Server server;
		readonly Dictionary<string, Account[]> challenges = new Dictionary<string, Account[]>();

		public NoticeService(Server server) { this.server = server; }

		public void Closed(LineConn c)
		{
			var me = c.Owner as Account;
			if (me != null && me.Notice == c) me.Notice = null;
		}

		bool ToUser(string id, string line)
		{
			Account a;
			if (id == null || !server.Accounts.TryGetValue(id, out a) || a.Notice == null) return false;
			a.Notice.Send(Server.NewId() + " " + line);
			return true;
		}

		public void Line(LineConn c, string line)
		{
			if (line == "hello") return;
			var w = line.Split(' ');
			string id = w[0];
			Account me = c.Owner as Account, other;
			Account[] ch;
			if (w[1] == "set_user_id" && server.Accounts.TryGetValue(w[2], out me)) {
				c.Owner = me;
				me.Notice = c;
			}
			if (me == null) return;
			switch (w[1]) {
			case "set_state":
				me.State = w[2];
				break;
			case "get_telop":
				c.Send(id + " telop " + Server.Esc((string)server.Data["telop"]));
				break;
			case "create_id":
				c.Send(id + " create_id " + w[2] + " " + Server.NewId());
				break;
			case "challenge": // challenge <challenge_id> <to_user_id> <game_mode_name>
				var query = "?challenge_id=" + w[2] + "&user_id=" + me.Id + "&game_mode_name=" + Server.Esc(w[4]);
				var modes = server.Data["game_modes"];
				var display = modes[w[4]] != null ? (string)modes[w[4]] : w[4];
				if (ToUser(w[3], string.Join(" ", "challenge", w[2], me.Id, me.Name, (int)me.Rating, w[4], display,
					Server.Esc("accept_challenge" + query), Server.Esc("reject_challenge" + query))) && server.Accounts.TryGetValue(w[3], out other))
					challenges[w[2]] = new[] { me, other };
				else
					c.Send(id + " reject_challenge " + w[2] + " " + w[3] + " offline");
				break;
			case "cancel_challenge":
				if (challenges.Remove(w[2], out ch)) ToUser(ch[1].Id, "cancel_challenge " + w[2] + " " + me.Id);
				break;
			case "accept_challenge": // accept_challenge <challenge_id> <challenger_id> <game_mode_name>
				if (challenges.TryGetValue(w[2], out ch) && ch[1] == me) {
					challenges.Remove(w[2]);
					var matching = Server.NewId();
					ToUser(ch[0].Id, "game_start " + matching + " " + me.Id + " " + w[4]);
					c.Send(Server.NewId() + " game_start " + matching + " " + ch[0].Id + " " + w[4]);
				}
				break;
			case "reject_challenge": // reject_challenge <challenge_id> <challenger_id> <game_mode_name> <reason>
				if (challenges.Remove(w[2], out ch)) ToUser(ch[0].Id, "reject_challenge " + w[2] + " " + me.Id + " " + w[5]);
				break;
			case "search_users":
				IEnumerable<Account> found;
				if (w[2] == "name") {
					var name = Server.Unesc(w[3]);
					found = server.Accounts.Values.Where(a => (name == "*" || a.Name.Contains(name, StringComparison.OrdinalIgnoreCase)) && !(a == me && w.Contains("without_me"))).Take(50);
				} else {
					found = w.Skip(3).Select(Server.Unesc).Where(server.Accounts.ContainsKey).Select(x => server.Accounts[x]);
				}
				c.Send(id + " users_info " + string.Join(" ", found.Select(a => Server.Esc(Server.Json(a.Info())))));
				break;
			case "chat_friend": // chat_friend <from> <to> <message, spaces kept>
				ToUser(w[3], "chat_friend " + me.Id + " " + line.Split(' ', 5)[4]);
				break;
			}
		}
	}
}
