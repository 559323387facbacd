// Host example: plays the Unity player's part for this game. It builds the scenes the code names,
// runs the frame loop and takes one console command a line (see README).
// Usage: dotnet run --project examples/Player -- client|server|admin|prototype <api url>
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 2 || Host.FirstScene(args[0]) == null)
		{
			Console.WriteLine("usage: Player client|server|admin|prototype <api url>");
			return 1;
		}
		Host.Start(args[0], args[1]);
		var lines = new ConcurrentQueue<string>();
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Enqueue(line); }) { IsBackground = true }.Start();
		while (true)
		{
			while (lines.TryDequeue(out var line))
				if (!Host.Execute(line, Console.Out))
					return 0;
			EngineHost.Frame();
			Thread.Sleep((int)(EngineHost.FrameTime * 1000));
		}
	}
}
