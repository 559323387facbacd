// FootballClient: the project's own matchmaking client library — Client holds the library's log hook
// (the game sets it to Debug.Log).
using System;

namespace FootballClient
{
    public static class Client
    {
        public static Action<string> DebugLog;

        internal static void Log(string message)
        {
            DebugLog?.Invoke(message);
        }
    }
}
