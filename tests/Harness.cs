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
		// Port 0 lets the system pick a free port. It is released at once so the backend can bind
		// it.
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
		Scenes.Mode = null;
		EngineHost.Language = language;
		// A new prefs file per reset, so no token from an earlier test is seen.
		EngineHost.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		// These static flags outlive EngineHost.Reset; clearing them makes localisation parse
		// again.
		LocManager.isLocParced = LocManager.isErrorParce = false;
	}

	// Starts the client as `Player client <url>` does; samePrefs: restarted in the same working directory.
	public static void StartClient(string url, SystemLanguage language = SystemLanguage.English, bool samePrefs = false)
	{
		// The old path is read before ResetEngine replaces it.
		var prefs = EngineHost.PlayerPrefsPath;
		ResetEngine(language);
		if (samePrefs)
			EngineHost.PlayerPrefsPath = prefs;
		Host.Start("client", url);
	}

	// The backend stand-in on a free port; its MM server on 26000, where the client looks for it.
	public static Backend Serve(out string url)
	{
		int port = FreePort();
		url = "http://127.0.0.1:" + port + "/api";
		return Backend.Start(port, 26000);
	}

	// Until no request of SingInManager/UIController is awaited (their wait screen is down).
	public static void Idle() => Until(() => GameObject.Find("waitScreen") == null);

	// Console commands that print nothing (so no "error: no active object ...").
	public static void Do(params string[] commands)
	{
		foreach (var c in commands)
			Assert.Equal("", Run(c));
	}

	// Registers a player through the Menu scene's registration window and opens the main menu.
	public static void SignUp(string login, string password = "secret1")
	{
		Until(() => GameObject.Find("Autorisation") != null);
		Do("click toRegisterButton", "type regLogin " + login);
		Idle();   // the login check answers before the registration is sent
		Do("type regPassword " + password, "type confirmPassword " + password, "click registerButton");
		Enter();
	}

	// The loading screen's button opens the main menu once the shop prices (/updateshop) have come too.
	public static void Enter()
	{
		Until(() => GameObject.Find("startButton") is GameObject start
			&& start.GetComponentInParent<SingInManager>().serverAnswer.response.data.items.Count > 0);
		Do("click startButton");
	}

	// Starts the client and signs in through the Autorisation window, past the start screen.
	public static void SignIn(string url, string login, string password)
	{
		StartClient(url);
		Until(() => GameObject.Find("Autorisation") != null);
		// Run, not Do: these lines don't assert that nothing is printed.
		Run("type signLogin " + login);
		Run("type signPassword " + password);
		Run("click signInButton");
		Enter();
	}

	public static void Until(Func<bool> condition, float seconds = 10)
	{
		// RunUntil returns false when the time runs out; that fails the test with this message.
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
		// False means the host rejected the command.
		Assert.True(Host.Execute(command, output));
		return output.ToString();
	}
}
