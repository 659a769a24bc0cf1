/*
 * Tests how the notice connection handles friend chat lines and how it shuts down. Lines go
 * straight into NoticeGameTCPIP's static dispatcher with a NoticeManager, and the ChatManager on
 * the same object is then checked. A loopback TcpListener on a free port stands in for the server.
 * A Recorder logs each delegate callback so the test can wait for connect and disconnect.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// Logs the callback names in call order. StartConnect is the one callback it does not record.
	/// </summary>
	class Recorder : GameTCPIPDelegate
	{
		public List<string> log = new List<string>();
		public void DidReceiveLine(string line) { log.Add(line); }
		public void DidConnect() { log.Add("connect"); }
		public void WillReconnect() { log.Add("reconnecting"); }
		public void DidReconnect() { log.Add("reconnect"); }
		public void StartConnect() { }
		public void DidDisconnect() { log.Add("disconnect"); }
		public void DidFailFirstConnect() { log.Add("fail"); }
	}

	[Fact]
	public void FriendChatArrivesWholeAndIsCountedUnreadPerFriend()
	{
		EngineHost.Reset();
		var go = new GameObject("launch");
		var chat = go.AddComponent<ChatManager>();
		var notice = go.AddComponent<NoticeManager>();
		// Three lines from two senders. The text after the sender id is kept whole, spaces
		// included. u1 counts 2 unread until Read clears it to 0, while u2 stays at 1.
		NoticeGameTCPIP.DidReceiveLineToDelegate(notice, "c1 chat_friend u1 hello there");
		NoticeGameTCPIP.DidReceiveLineToDelegate(notice, "c2 chat_friend u1 again");
		NoticeGameTCPIP.DidReceiveLineToDelegate(notice, "c3 chat_friend u2 hi");
		Assert.Equal("hello there", chat.Lines("u1")[0].Value);
		Assert.Equal(2, chat.GetFriendMessageCount("u1"));
		chat.Read("u1");
		Assert.Equal(0, chat.GetFriendMessageCount("u1"));
		Assert.Equal(1, chat.GetFriendMessageCount("u2"));
	}

	[Fact]
	public void StopProcessEndsALiveConnection()
	{
		EngineHost.Reset();
		// Port 0 lets the OS choose a free port, which is then read back from LocalEndpoint for
		// Initialize.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var events = new Recorder();
		var tcpip = new GameObject("notice").AddComponent<NoticeGameTCPIP>();
		tcpip.Delegate = events;
		tcpip.Initialize("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		tcpip.StartProcess();
		// Holding the accepted server end open lets the client reach "connect". StopProcess must
		// then produce "disconnect" and leave IsProcessing false.
		using (var server = listener.AcceptTcpClient()) {
			Assert.True(EngineHost.RunUntil(() => events.log.Contains("connect")));
			tcpip.StopProcess();
			Assert.True(EngineHost.RunUntil(() => events.log.Contains("disconnect")));
			Assert.False(tcpip.IsProcessing());
		}
		listener.Stop();
	}
}
