// Stand-in for the game's backend (not the real server): entry point.
// Usage: dotnet run --project stubs/Backend -- <http port> [mm port (26000)] [Data.json path]
using System;
using System.Threading;

if (args.Length < 1 || !int.TryParse(args[0], out int httpPort))
{
    Console.WriteLine("usage: Backend <http port> [mm port] [Data.json path]");
    return 1;
}
int mmPort = args.Length > 1 ? int.Parse(args[1]) : 26000;
var backend = Backend.Start(httpPort, mmPort, args.Length > 2 ? args[2] : null);
Console.WriteLine("Backend on http://127.0.0.1:" + httpPort + "/api, MM server on port " + mmPort + ", " + backend.Store.Items.Count + " items");
Thread.Sleep(Timeout.Infinite);
return 0;
