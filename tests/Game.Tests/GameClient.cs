// A player on the game server through the project's own ChessGameTCPIP, with a delegate that keeps the lines it gets
// (the engine is one per process, so the other side of a game is such a client).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelteVia;
using WebServerEnvironment;
using Xunit;

class GameClient : GameTCPIPDelegate
{
	public readonly List<string> log = new List<string>();
	public readonly ChessGameTCPIP tcpip;
	public readonly string id;
	readonly string session, mode;

	public GameClient(string id, string session, string mode)
	{
		this.id = id;
		this.session = session;
		this.mode = mode;
		var go = new GameObject("client " + id);
		Object.DontDestroyOnLoad(go);
		tcpip = go.AddComponent<ChessGameTCPIP>();
		tcpip.Delegate = this;
		tcpip.Initialize("127.0.0.1", (int)new JSONObject(((TextAsset)Resources.Load("current_environment")).text)["tcpip_port"].n);
		tcpip.StartProcess();
	}

	// A new user signed up through the web API, registering for that game mode.
	public static GameClient SignUp(string name, string mode)
	{
		var www = API.SignUp(Host.MakeSecurePath("users/simple_create.json"), name, "device-" + name, "pw");
		Assert.True(EngineHost.RunUntil(() => www.isDone));
		var json = new JSONObject(www.text);
		return new GameClient(json["id"].str, WWW.UnEscapeURL(json["query"].str).Substring("session_id=".Length), mode);
	}

	// The game's own RSA sign-in token (WebServerEnvironment.App is internal).
	static string Encrypt(string s) { return (string)typeof(LoginInfo).Assembly.GetType("WebServerEnvironment.App").GetMethod("Encrypt", new[] { typeof(string) }).Invoke(null, new object[] { s }); }

	public void DidReceiveLine(string line)
	{
		log.Add(line);
		if (line.StartsWith("nonce ")) tcpip.Send("register " + Encrypt(line.Substring(6) + session) + " " + mode + " connect 1", false);
	}
	public void DidConnect() { }
	public void WillReconnect() { }
	public void DidReconnect() { }
	public void StartConnect() { }
	public void DidDisconnect() { }
	public void DidFailFirstConnect() { }

	public void Move(string move) { tcpip.Send("move " + move + " 0"); }
	public bool Got(string text) { return EngineHost.RunUntil(() => log.Any(l => l.Contains(text))); }
	public bool White() { return log.First(l => l.Contains(" user_id ")).Split(' ')[3] == id; }
}
