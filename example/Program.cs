// The example: does Unity's part and no more. It starts the engine stand-in, builds each scene's objects as a scene
// file would (Scenes), runs the frame loop in real time and turns typed commands into a player's input (Commands).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		Scenes.Start();
		var clock = Stopwatch.StartNew();
		double last = 0, busyUntil = 0;
		while (true) {
			var now = clock.Elapsed.TotalSeconds;
			EngineHost.Step((float)(now - last));
			last = now;
			if (now >= busyUntil) {
				if (lines.TryTake(out var line)) {
					var words = line.Trim().Split(' ', 2);
					if (words[0] == "quit") break;
					if (words[0] == "wait") busyUntil = now + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
					else {
						Console.Write(Commands.Run(line));
						busyUntil = now + 0.2;
					}
				} else if (lines.IsCompleted) break;
			}
			Thread.Sleep(15);
		}
		// Quitting destroys every object, so the connections close; their threads end with the process.
		EngineHost.Reset();
		Environment.Exit(0);
	}
}
