// One TCP connection of the game-server stand-in: LF-terminated UTF-8 text lines, as the game's TCP clients speak.
using System;
using System.IO;
using System.Net.Sockets;

namespace GameServer
{
	public class LineConn
	{
		readonly TcpClient client;
		readonly StreamWriter writer;
		public string Nonce;
		public object Owner;

		public LineConn(TcpClient client)
		{
			this.client = client;
			client.SendTimeout = 5000;
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
		}

		public StreamReader Reader() { return new StreamReader(client.GetStream()); }

		public void Send(string line)
		{
			try {
				lock (writer) writer.Write(line + "\n");
			} catch (Exception) {
				Close();
			}
		}

		public void Close() { client.Close(); }
	}
}
