// Stand-in for the game's servers on 127.0.0.1: the HTTP web API, the TCP game/watch server and the TCP notice server,
// with users, friends, presence and games in memory. Ports come from current_environment.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class Server
	{
		public readonly object Gate = new object();
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly Dictionary<string, Account> Sessions = new Dictionary<string, Account>();
		public readonly JsonNode Data = JsonNode.Parse(Resource("data.json"));
		public readonly GameService Games;
		readonly NoticeService notice;
		readonly RSA key = RSA.Create();
		readonly List<TcpListener> listeners = new List<TcpListener>();
		readonly HashSet<LineConn> conns = new HashSet<LineConn>();
		HttpListener http;
		Timer timer;
		int ticks;

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		Server()
		{
			key.ImportFromPem(Resource("private_key.pem"));
			Games = new GameService(this);
			notice = new NoticeService(this);
		}

		public static Server Start(string environmentJsonPath = null)
		{
			var env = JsonNode.Parse(File.ReadAllText(environmentJsonPath ?? FindEnvironment()));
			var s = new Server();
			s.http = new HttpListener();
			s.http.Prefixes.Add("http://127.0.0.1:" + new Uri((string)env["https_host"]).Port + "/");
			s.http.Start();
			new Thread(() => new WebApi(s).Run(s.http)) { IsBackground = true }.Start();
			s.Listen((int)env["tcpip_port"], s.Games.Open, s.Games.Line, s.Games.Closed);
			s.Listen((int)env["tcpip_notice_port"], c => { }, s.notice.Line, s.notice.Closed);
			s.timer = new Timer(_ => s.Tick(), null, 1000, 1000);
			return s;
		}

		public void Stop()
		{
			timer.Dispose();
			http.Close();
			foreach (var l in listeners) l.Stop();
			lock (Gate) foreach (var c in conns) c.Close();
		}

		static string FindEnvironment()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				foreach (var p in new[] { "Resources", "src/Resources" }) {
					var f = Path.Combine(d.FullName, p, "current_environment.json");
					if (File.Exists(f)) return f;
				}
			throw new FileNotFoundException("current_environment.json");
		}

		static string Resource(string name)
		{
			using (var r = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(name))) return r.ReadToEnd();
		}

		void Listen(int port, Action<LineConn> open, Action<LineConn, string> line, Action<LineConn> closed)
		{
			var l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			listeners.Add(l);
			new Thread(() => {
				while (true) {
					LineConn c;
					try {
						c = new LineConn(l.AcceptTcpClient());
					} catch (Exception) {
						return;
					}
					new Thread(() => {
						lock (Gate) { conns.Add(c); open(c); }
						try {
							var r = c.Reader();
							for (string s; (s = r.ReadLine()) != null;)
								if (s.Length > 0) lock (Gate) line(c, s);
						} catch (Exception) {
						}
						lock (Gate) { conns.Remove(c); closed(c); }
						c.Close();
					}) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		// Clocks every second; a keep-alive line every 10 s, as the clients drop a connection silent for 20 s.
		void Tick()
		{
			lock (Gate) {
				Games.Tick();
				if (++ticks % 10 == 0) foreach (var c in conns) c.Send("hello");
			}
		}

		// The user whose session, after the connection's nonce, the client encrypted with the public key.
		public Account Auth(LineConn c, string token)
		{
			try {
				var text = Encoding.UTF8.GetString(key.Decrypt(Convert.FromBase64String(token), RSAEncryptionPadding.Pkcs1));
				Account a;
				return text.StartsWith(c.Nonce) && Sessions.TryGetValue(text.Substring(c.Nonce.Length), out a) ? a : null;
			} catch (FormatException) {
				return null;
			} catch (CryptographicException) {
				return null;
			}
		}

		// The text of a chat or comment template by its index.
		public string Text(string kind, string id)
		{
			var list = Data[kind].AsArray();
			int i;
			return int.TryParse(id, out i) && i >= 0 && i < list.Count ? (string)list[i] : null;
		}

		public static string NewId() { return Guid.NewGuid().ToString("N").Substring(0, 12); }
		public static string Esc(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
		public static string Unesc(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
		public static string F(float f, int digits = 1) { return Math.Round(f, digits).ToString(CultureInfo.InvariantCulture); }
		public static string Json(object o) { return JsonSerializer.Serialize(o, options); }
	}
}
