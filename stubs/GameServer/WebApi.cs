// The HTTP web API of the stand-in: sign-up, settings, friends, live games, products, receipts, icons, uploads and the
// short pages that the web view opens, whose links are the unity: URLs that the game reads.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public class WebApi
	{
		static readonly byte[] Icon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
		readonly Server server;
		readonly List<byte[]> uploads = new List<byte[]>();

		public WebApi(Server server) { this.server = server; }

		public void Run(HttpListener http)
		{
			while (true) {
				HttpListenerContext c;
				try {
					c = http.GetContext();
				} catch (Exception) {
					return;
				}
				Task.Run(() => Serve(c));
			}
		}

		void Serve(HttpListenerContext c)
		{
			var body = new MemoryStream();
			c.Request.InputStream.CopyTo(body);
			var host = "http://" + c.Request.Url.Authority + "/";
			object answer;
			byte[] bytes;
			lock (server.Gate) {
				answer = Route(Uri.UnescapeDataString(c.Request.Url.AbsolutePath).Trim('/'), c.Request.QueryString, body.ToArray(), host);
				bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(answer as string ?? Server.Json(answer ?? new { result = false, reason = "session" }));
			}
			c.Response.StatusCode = answer == null ? 403 : 200;
			c.Response.ContentType = answer is byte[] ? "image/png" : answer is string ? "text/html; charset=utf-8" : "application/json";
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}

		// A byte array is an image, a string a page, another object JSON; null refuses an unknown session.
		object Route(string path, NameValueCollection q, byte[] body, string host)
		{
			Account me;
			server.Sessions.TryGetValue(q["session_id"] ?? "", out me);
			switch (path) {
			case "signup":
				var link = "?uuid=" + Server.Esc(q["uuid"]) + "&password=" + Server.NewId();
				return Page("Sign up", "Choose a player name and open the first link with it after name=.",
					"unity:simple_signin" + link + "&callback_url=" + Server.Esc(host + "users/simple_create.json") + "&name=",
					"unity:facebook_signin" + link + "&callback_url=" + Server.Esc(host + "users/simple_create_with_sns.json"),
					"unity:twitter_signin" + link + "&callback_url=" + Server.Esc(host + "users/simple_create_with_sns.json"));
			case "users/simple_create.json":
			case "users/simple_create_with_sns.json":
				return SignUp(JsonDocument.Parse(body).RootElement, path.Contains("sns"));
			case "m":
				return Page("Shared game", "", "unity:live?game_id=" + q["game_id"]);
			case "users/icon":
				return Icon;
			case "facebook/photo_uploader":
				return Upload(body, host);
			case "users/update_sns.json":
				var ok = server.Sessions.ContainsKey(JsonDocument.Parse(body).RootElement.GetProperty("session_id").GetString());
				return new { success = ok, errors = new[] { ok ? "" : "Please sign up again." } };
			case "tapjoy/reward": // the ad network's callback when a video ends: a short premium time for one more game
				Account viewer;
				if (server.Accounts.TryGetValue(q["snuid"] ?? "", out viewer)) viewer.Premium = DateTime.UtcNow.AddMinutes(1);
				return new { result = viewer != null };
			case "api/android_receipt": // no store key is here, so no receipt can be verified: the purchase fails
				return new { result = false };
			}
			if (path.StartsWith("uploads/")) {
				int n;
				return int.TryParse(path.Substring(8).Replace(".png", ""), out n) && n < uploads.Count ? uploads[n] : Icon;
			}
			if (path.StartsWith("misc/"))
				return Page(path.Substring(5).Replace('_', ' '), "This page is served by the stand-in server.", "unity:back");
			if (me == null) return null;
			switch (path) {
			case "mypage":
				Account who;
				if (!server.Accounts.TryGetValue(q["user_id"] ?? me.Id, out who)) who = me;
				return Page(who.Name, Summary(who), new[] { "unity:back", "unity:facebook_user_info?callback_url=" + Server.Esc(host + "users/update_sns.json"),
					"unity:twitter_user_info?callback_url=" + Server.Esc(host + "users/update_sns.json") }
					.Concat(server.Games.Matches.Where(m => m.Seats.Any(s => s.User == who)).Reverse().Select(m => "unity:live?game_id=" + m.Id)).ToArray());
			case "games/running_games":
				return Page("Running games", "", server.Games.Matches.Where(m => m.Result == null).Select(m => "unity:live?game_id=" + m.Id).ToArray());
			case "users/config":
				var config = new Dictionary<string, object>(me.Config);
				config["email"] = me.Email;
				config["default_password"] = me.Email == "";
				return config;
			case "users/update_config":
				foreach (string k in q.AllKeys.Where(k => k != "session_id")) {
					double d;
					me.Config[k] = q[k] == "true" || q[k] == "false" ? q[k] == "true"
						: double.TryParse(q[k], NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : (object)q[k];
				}
				return new { result = true };
			case "users/login_config":
				string email = q["email"] ?? "", password = q["password"] ?? "";
				string reason = !email.Contains('@') ? "Invalid email address." : password.Length < 4 ? "The password needs at least 4 characters."
					: server.Accounts.Values.Any(a => a != me && a.Email == email) ? "This email address is already used." : null;
				if (reason == null) {
					me.Email = email;
					me.Password = password;
				}
				return new { result = reason == null, reason };
			case "users/can_logout":
				return new { result = me.Email != "", reason = "Set an email address and a password before you log out." };
			case "users/logout":
				server.Sessions.Remove(me.Session);
				return new { result = true };
			case "users/get_friends":
				return new { result = true, data = new {
					user_data = me.Info("null"),
					friend_list = me.Friends.Select(f => server.Accounts[f].Info()),
					request_list = me.Requests.Select(f => server.Accounts[f].Info()) } };
			case "users/send_friend_query":
				return FriendQuery(me, q["friend_query"], q["friend_id"] ?? "");
			case "users/chats":
				return new { chats = server.Data["chats"].AsArray().Select((t, i) => new { id = i, text = (string)t }) };
			case "users/comments":
				return new { comments = server.Data["comments"].AsArray().Select((t, i) => new { id = i, text = (string)t }) };
			case "users/premium_date": // from a video's reward only: the billing stand-in never makes a purchase
				return new { premium_date = me.Premium.ToString("o") };
			case "games/live_game":
				int page;
				int.TryParse(q["page"], out page);
				var games = server.Games.Matches.OrderBy(m => m.Result != null).ThenByDescending(m => m.Started).ToList();
				return new {
					games = games.Skip(page * 10).Take(10).Select(m => new {
						game_id = m.Id, time_mode_display_name = Mode(m.Mode), format_time = m.Started.ToString("yyyy/MM/dd HH:mm"),
						running = m.Result == null, white_win = m.Result == "white", black_win = m.Result == "black",
						white_user = Player(m.Seats[0].User), black_user = Player(m.Seats[1].User) }),
					max_page = Math.Max(0, (games.Count - 1) / 10), players = server.Accounts.Values.Count(a => a.Notice != null) };
			case "api/available_product_infos":
			case "api/available_ios_product_infos":
			case "api/available_android_subproduct_infos":
				return server.Data["products"];
			case "effect_list":
				return new { effects = server.Data["effects"] };
			}
			return Page("Not found", path, "unity:back");
		}

		static string Page(string title, string text, params string[] links)
		{
			var s = new StringBuilder("<html><body><h1>" + WebUtility.HtmlEncode(title) + "</h1><p>" + WebUtility.HtmlEncode(text) + "</p>\n");
			foreach (var l in links) s.Append("<p><a href=\"" + l + "\">" + l + "</a></p>\n");
			return s.Append("</body></html>\n").ToString();
		}

		static string Summary(Account a) { return "Rating " + Math.Round(a.Rating) + ", wins " + a.Wins + ", losses " + a.Losses + ", draws " + a.Draws; }
		static object Player(Account a) { return new { sid = a.Id, format_name = a.Name, format_rating = Math.Round(a.Rating).ToString() }; }

		string Mode(string mode)
		{
			var name = server.Data["game_modes"][mode.Split(';')[0]];
			return name != null ? (string)name : mode;
		}

		// {"name","password","uuid",...}: a new user, the device's user again (already_signup), or a name to choose again.
		object SignUp(JsonElement j, bool sns)
		{
			var name = j.GetProperty("name").GetString() ?? "";
			var uuid = j.GetProperty("uuid").GetString();
			var user = server.Accounts.Values.FirstOrDefault(a => a.Uuid == uuid);
			if (user == null && name.Trim() == "") return new { result = false, reason = "name_empty" };
			if (user == null && server.Accounts.Values.Any(a => a.Name == name))
				return new { result = false, reason = "name_taken", reinput_name = true, sns, suggested_names = new[] { name + "2", name + "3" } };
			bool create = user == null;
			if (create) {
				user = new Account { Id = (1001 + server.Accounts.Count).ToString(), Name = name, Uuid = uuid, Password = j.GetProperty("password").GetString() };
				foreach (var c in server.Data["default_config"].AsObject()) user.Config[c.Key] = c.Value.GetValueKind() == System.Text.Json.JsonValueKind.Number ? (int)c.Value : (bool)c.Value;
				server.Accounts[user.Id] = user;
			}
			user.Session = Guid.NewGuid().ToString("N");
			server.Sessions[user.Session] = user;
			var query = Server.Esc("session_id=" + user.Session);
			if (create) return new { result = true, id = user.Id, password = user.Password, query, create_user = true };
			return new { result = false, reason = "already_signup", id = user.Id, password = user.Password, query };
		}

		object FriendQuery(Account me, string query, string id)
		{
			Account f;
			if (!server.Accounts.TryGetValue(id, out f) || f == me) return new { result = false, errors = "user not found" };
			switch (query) {
			case "add":
				if (me.Friends.Contains(id)) return new { result = false, errors = "already friends" };
				if (!me.Requests.Contains(id)) {
					f.Requests.Add(me.Id);
					if (f.Notice != null) f.Notice.Send(Server.NewId() + " show_notice " + Server.NewId() + " message " + Server.Esc(me.Name + " sent you a friend request.") + " avatar_id " + me.Id + " action no_action auto_hide true");
					break;
				}
				goto case "accept";
			case "accept":
				if (!me.Requests.Remove(id)) return new { result = false, errors = "no request" };
				me.Friends.Add(id);
				f.Friends.Add(me.Id);
				f.Requests.Remove(me.Id);
				break;
			case "ignore":
				me.Requests.Remove(id);
				break;
			case "remove":
				me.Friends.Remove(id);
				f.Friends.Remove(me.Id);
				break;
			default:
				return new { result = false, errors = "unknown query" };
			}
			return new { result = true, errors = "" };
		}

		// The image of a multipart form upload is kept and served back under uploads/.
		object Upload(byte[] body, string host)
		{
			var text = Encoding.Latin1.GetString(body);
			int start = text.IndexOf("\r\n\r\n") + 4, end = text.LastIndexOf("\r\n--");
			uploads.Add(body.Skip(start).Take(Math.Max(0, end - start)).ToArray());
			return new { file_url = host + "uploads/" + (uploads.Count - 1) + ".png" };
		}
	}
}
