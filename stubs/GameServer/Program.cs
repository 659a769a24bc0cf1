// Runs the stand-in for the game's servers until the process is stopped: dotnet run --project stubs/GameServer [current_environment.json]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Server.Start(args.Length > 0 ? args[0] : null);
			Console.WriteLine("Game server stand-in running on 127.0.0.1 (stop with Ctrl+C).");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
