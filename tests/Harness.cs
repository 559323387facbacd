// Test helpers: run the host example's scenes in this process, with the backend stand-in on free ports.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// A fresh engine with its own PlayerPrefs file, as a newly installed player.
	public static void ResetEngine(SystemLanguage language = SystemLanguage.English)
	{
		EngineHost.Reset();
		EngineHost.Language = language;
		EngineHost.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		LocManager.isLocParced = LocManager.isErrorParce = false;
	}

	// Starts the client as `Player client <url>` does.
	public static void StartClient(string url, SystemLanguage language = SystemLanguage.English)
	{
		ResetEngine(language);
		Host.Start("client", url);
	}

	public static void Until(Func<bool> condition, float seconds = 10)
	{
		Assert.True(EngineHost.RunUntil(condition, seconds), "condition not reached in time");
	}

	public static GameObject Find(string name)
	{
		var go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go;
	}

	// Runs a console command of the host and returns what it printed.
	public static string Run(string command)
	{
		var output = new StringWriter();
		Assert.True(Host.Execute(command, output));
		return output.ToString();
	}
}
