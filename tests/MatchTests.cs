// The online match. The game server runs in this process (Server and Game scenes of the host); the players
// are `Player client` processes signed in with a saved token and driven through their console.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
	/// <summary>
	/// The text a client's screen must show when the server turns it away (the stale-version client
	/// below).
	/// </summary>
	const string ServerDown = "Сервер на техническом обслуживании";

	/// <summary>
	/// One Player process per backend user. It signs in with a token saved in its own temporary
	/// PlayerPrefs.json, takes console commands on stdin and collects stdout in output.
	/// </summary>
	sealed class Client : IDisposable
	{
		readonly Process process;
		/// <summary>
		/// The process's output event writes to this from another thread, so every access locks it.
		/// </summary>
		readonly StringBuilder output = new StringBuilder();
		readonly string dir = Directory.CreateTempSubdirectory("player").FullName;
		public readonly BackendUser User;

		public Client(Backend backend, string url, string login, params int[] bonuses)
		{
			// The user owns and wears each given bonus, so the server sees them as worn in the
			// match.
			lock (backend.Store)
			{
				User = backend.Store.AddUser(login, "secret1");
				User.Bought.AddRange(bonuses);
				User.WearedBonuses.AddRange(bonuses);
			}
			// With the token already saved, the client skips the Autorisation window and signs in
			// by token.
			File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"token\":\"" + User.Token + "\"}");
			process = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" client " + url)
				{ WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true });
			// The handler is attached before BeginOutputReadLine starts the asynchronous reads.
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
		}

		/// <summary>
		/// Returns at once without waiting for the command to run; Sees polls for its effect.
		/// </summary>
		public void Do(string command) { process.StandardInput.WriteLine(command); }

		// Asks for the screen until it shows the text; the server's frames run meanwhile.
		public void Sees(string text)
		{
			// MinValue makes the first pass request a screen at once.
			var next = DateTime.MinValue;
			Until(() =>
			{
				lock (output)
					if (output.ToString().Contains(text))
						return true;
				// Every 0.5 s the buffer is cleared and a new screen dump is requested. Once
				// cleared, text must appear in output printed after that point. The enclosing
				// Until keeps running the server's frames, with the text as its timeout message.
				if (DateTime.UtcNow > next)
				{
					lock (output) output.Clear();
					Do("screen");
					next = DateTime.UtcNow.AddSeconds(0.5);
				}
				return false;
			}, text);
		}

		// Signed in by its saved token, past the start screen, it clicks Play.
		public void Play()
		{
			// Each click waits until its button is on screen, because Do does not wait.
			Sees("startButton");
			Do("click startButton");
			Sees("playButton");
			Do("click playButton");
		}

		public void Dispose()
		{
			// The process is ended and awaited before its working directory is deleted.
			process.Kill();
			process.WaitForExit();
			Directory.Delete(dir, true);
		}
	}

	// Runs the server's frames at the real pace (the match clock follows Time.timeScale) until done.
	static void Until(Func<bool> done, string what = "condition")
	{
		// 40 s of real time, checked before each frame. The 30 ms sleep spaces frames in real
		// time, so a raised Time.timeScale speeds only the game clock and not this deadline.
		var end = DateTime.UtcNow.AddSeconds(40);
		while (!done())
		{
			Assert.True(DateTime.UtcNow < end, what + " not reached in time");
			EngineHost.Frame();
			Thread.Sleep(30);
		}
	}

	static void Pause(float seconds)
	{
		var end = DateTime.UtcNow.AddSeconds(seconds);
		// Runs the server's frames for the given number of real seconds.
		Until(() => DateTime.UtcNow > end);
	}

	/// <summary>
	/// mm 0 picks a free port for the MM server. The static registries are cleared so players and
	/// rooms from an earlier test do not carry over, and this happens before the host starts in
	/// server mode.
	/// </summary>
	static Backend StartServer(out string url, int mm = 0)
	{
		var port = Harness.FreePort();
		url = "http://127.0.0.1:" + port + "/api";
		var backend = Backend.Start(port, mm == 0 ? Harness.FreePort() : mm);   // no MM server needed for a random match
		Harness.ResetEngine();
		PlayersRegistry.players.Clear();
		PlayersRegistry.rooms.Clear();
		Host.Start("server", url);
		return backend;
	}

	/// <summary>
	/// The yield moves the throw into a later frame of the server's own loop, instead of into the
	/// StartCoroutine call.
	/// </summary>
	static IEnumerator Fail()
	{
		yield return null;
		throw new InvalidOperationException("a fault in the game code");
	}

	[Fact]
	public void TwoClientsPlayAMatchToTheResultsAndTheServerRecovers()
	{
		// Cleared so the wait below ends only once the server has fetched the rewards again (100
		// gold for a win).
		ServerCallbacks.win_gold = 0;
		using var backend = StartServer(out var url);
		using Client alice = new Client(backend, url, "alice", 2), bob = new Client(backend, url, "bobby"), stale = new Client(backend, url, "carol");
		try
		{
			Until(() => SceneManager.GetActiveScene().name == "Game" && ServerCallbacks.win_gold == 100, "the server's Game scene and rewards");

			// The in-process server now holds version 3 while the client process does not. The
			// stale client is turned away, nobody stays registered and no reload is started.
			// Version 2 is then restored for the others.
			UIController.version = 3;   // a client of another version is disconnected
			stale.Play();
			stale.Sees(ServerDown);
			Assert.Empty(PlayersRegistry.players);
			Assert.False(ServerCallbacks.isWaitForReload);
			UIController.version = 2;

			alice.Play();
			// Waiting for alice's registration makes her players[0] before the seeded random draw
			// that places bob.
			Until(() => PlayersRegistry.players.Count == 1);
			UnityEngine.Random.InitState(0);   // puts the first player (players[0]) on the right: /gameResult must not take it for the left one
			bob.Play();
			foreach (var c in new[] { alice, bob })   // both see the match with both names
			{
				c.Sees("timer/leftName: bobby");
				c.Sees("timer/rightName: alice");
				// Each client's timer must show text beginning "00:4".
				c.Sees("timer/timer: 00:4");
			}
			var room = PlayersRegistry.rooms.Single();
			var a = room.players.Find(p => p.nick == "alice");
			var b = room.players.Find(p => p.nick == "bobby");
			Assert.Equal("18,53,70,", a.player.GetState<IPlayersState>().wearedItems);

			// Alice wears bonus 2 in her first slot. Using it records "2," for her and sets
			// bobby's vertical scale to 0.75.
			alice.Sees("bonus1/label");   // bonus 2 shrinks the opponent
			alice.Do("click bonus1");
			Until(() => a.usingBonuses == "2," && b.player.transform.localScale.y == 0.75f, "bonus 2 shrinks the opponent");
			// Applying bonus 2 for bobby's connection does nothing, because he does not wear it.
			UnityEngine.Object.FindObjectOfType<OnlineGameController>().ApplyBonus(2, b.connection);   // one bobby does not wear: not applied
			Assert.Equal("", b.usingBonuses);

			var bobby = b.player.GetComponent<scr_playerController>();   // move and kick with the second player, whose opponent is updated first
			// Bobby walks right until the ball is in kick reach, stops, and waits 0.5 s before
			// kicking. The kick must then give the ball a rightward velocity.
			bob.Do("key D down");
			Until(() => bobby.canKick, "move to the ball");
			bob.Do("key D up");
			Pause(0.5f);
			bob.Do("click kick");
			Until(() => room.ball.GetComponent<Rigidbody2D>().velocity.x > 0, "kick");

			var syncers = UnityEngine.Object.FindObjectsOfType<FootballPlayerSyncer>();   // the kick animation is synced
			// One syncer for each of the two players, compared by network id.
			Assert.Equal(new[] { a.player, b.player }.OrderBy(e => e.networkId.PackedValue), syncers.Select(s => s.player.entity).OrderBy(e => e.networkId.PackedValue));
			// A foot rotation written to the syncer's state must reach the player's state within
			// 0.2 s. A Trace must also appear at bobby's x position.
			syncers[0].state.footRotate = Quaternion.Euler(0, 0, 30);
			Pause(0.2f);
			Assert.Equal(Quaternion.Euler(0, 0, 30), syncers[0].player.state.footRotate.Rotation);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<Trace>(), t => Mathf.Abs(t.transform.position.x - b.player.transform.position.x) < 0.01f);

			alice.Sees("leftGoals: 1");   // the kicked ball went past the right gate's line
			bob.Sees("leftGoals: 1");
			// After the goal, bobby is back at (-5, -3).
			Assert.Equal(new Vector3(-5, -3), b.player.transform.position);

			// At 30 times speed the remaining match time runs out within the 40 s real-time
			// deadlines.
			Time.timeScale = 30;   // both halves run out
			alice.Sees("resultsLabel: Defeat");
			bob.Sees("resultsLabel: Win!");
			Pause(1);
			Assert.Equal(0, b.player.GetState<IPlayersState>().speed);   // the players stop at the end
			lock (backend.Store)
			{
				// The tuples are (Wins, Loses, Exp, Money) after the result. Alice's used bonus 2
				// is also removed from her Bought list.
				Assert.Equal((0, 1, 2, 1025), (alice.User.Wins, alice.User.Loses, alice.User.Exp, alice.User.Money));
				Assert.Equal((1, 0, 10, 1100), (bob.User.Wins, bob.User.Loses, bob.User.Exp, bob.User.Money));
				Assert.DoesNotContain(2, alice.User.Bought);
			}
			alice.Do("click mainMenu");
			alice.Sees("startButton");

			// The throwing coroutine must disconnect bob back to the start screen. Afterwards a
			// new ServerCallbacks runs as server with empty registries.
			var server = UnityEngine.Object.FindObjectOfType<ServerCallbacks>();   // an exception reloads the server
			server.StartCoroutine(Fail());
			bob.Sees("startButton");
			Until(() => UnityEngine.Object.FindObjectOfType<ServerCallbacks>() is ServerCallbacks now && now != server && BoltNetwork.isServer, "the server reloads");
			Assert.Empty(PlayersRegistry.players);
			Assert.Empty(PlayersRegistry.rooms);
		}
		finally
		{
			// UIController.version is static, so it is restored even when an assertion fails
			// midway.
			UIController.version = 2;
			EngineHost.Reset();
		}
	}

	[Fact]
	public void OpponentLeavingEndsTheMatchForTheOther()
	{
		using var backend = StartServer(out var url);
		using Client dave = new Client(backend, url, "dave"), erin = new Client(backend, url, "erin");
		try
		{
			Until(() => SceneManager.GetActiveScene().name == "Game");
			// A raw TCP client sends a connect frame without a token to the game server's port. It
			// waits for the 5-byte answer and compares it with the refusal bytes.
			using (var stranger = new TcpClient("127.0.0.1", 27000))
			{
				stranger.Client.Send(new byte[] { 2, 0, 0, 0, 0, 0 });   // a connect frame without the player's token
				Until(() => stranger.Available >= 5);
				var answer = new byte[5];
				stranger.Client.Receive(answer);
				Assert.Equal(new byte[] { 1, 0, 0, 0, 2 }, answer);   // refused
			}

			dave.Play();
			Until(() => PlayersRegistry.players.Count == 1);
			erin.Play();
			dave.Sees("timer/timer: 00:4");
			erin.Sees("timer/timer: 00:4");
			// Kept so the end of the test can check that the server was not reloaded.
			var server = UnityEngine.Object.FindObjectOfType<ServerCallbacks>();
			var room = PlayersRegistry.rooms.Single();

			// Erin's process leaves through its console. Dave must see the end-of-match texts, and
			// /gameEnd must count one desertion for erin.
			erin.Do("quit");
			dave.Sees("resultsLabel: Матч окончен");
			dave.Sees("resultsText: Оппонент отключился");
			Until(() => { lock (backend.Store) return erin.User.Deserted == 1; }, "/gameEnd");
			dave.Do("click mainMenu");
			// Leaving the results screen empties both registries and destroys the room's gates.
			Until(() => PlayersRegistry.players.Count == 0 && PlayersRegistry.rooms.Count == 0, "registry cleared");
			Until(() => room.leftGate == null && room.rightGate == null, "the room's gates destroyed with it");

			// 4 real seconds at timeScale 30 are 120 s of game time. In that time the server must
			// neither reload nor record any win, loss or desertion for dave.
			Time.timeScale = 30;
			Pause(4);
			Assert.False(ServerCallbacks.isWaitForReload);
			Assert.True(UnityEngine.Object.FindObjectOfType<ServerCallbacks>() == server);
			lock (backend.Store)
				Assert.Equal((0, 0, 0), (dave.User.Wins + erin.User.Wins, dave.User.Loses + erin.User.Loses, dave.User.Deserted));
		}
		finally
		{
			EngineHost.Reset();
		}
	}

	[Fact]
	public void FriendsMeetInTheirOwnRoomBesideAStrangersOpenOne()
	{
		// The MM server uses 26000, the port the clients look for.
		using var backend = StartServer(out var url, 26000);   // the MM server where the clients look for it
		using Client sam = new Client(backend, url, "sam"), anna = new Client(backend, url, "anna"), boris = new Client(backend, url, "boris");
		// Friendship is added in both directions.
		lock (backend.Store) { anna.User.Friends.Add(boris.User); boris.User.Friends.Add(anna.User); }
		try
		{
			Until(() => SceneManager.GetActiveScene().name == "Game");
			// Sam waits alone in an open room before the friends arrive.
			sam.Play();
			Until(() => PlayersRegistry.rooms.Count == 1);
			boris.Sees("startButton");
			boris.Do("click startButton");
			// Anna's friends list needs boris online at the MM server.
			Until(() => backend.MM.IsOnline(boris.User.Name));
			anna.Sees("startButton");
			anna.Do("click startButton");
			anna.Do("click friendsButton");
			anna.Sees("friendName: " + boris.User.Name);
			anna.Do("click friendlyMatchButton");
			boris.Sees("requestText");
			boris.Do("click acceptRequestButton");
			// The friendly room is the one with a ball; sam's open room still has none.
			Until(() => PlayersRegistry.rooms.Exists(r => r.ball != null), "friendly room built");
			Assert.Equal(new[] { "anna", "boris" }, PlayersRegistry.rooms.Single(r => r.ball != null).players.Select(p => p.nick).OrderBy(n => n));
			Assert.Equal("sam", PlayersRegistry.rooms.Single(r => r.ball == null).players.Single().nick);
			anna.Sees("Name: anna");   // the match shows her name: built beside sam's room, which has no ball yet

			// Cancelling removes sam's room. Searching again builds a new one whose id differs
			// from the friendly room's.
			sam.Do("click cancelSearchButton");   // his room goes; his next one takes an id no room holds
			Until(() => PlayersRegistry.rooms.Count == 1);
			sam.Do("click playButton");
			Until(() => PlayersRegistry.rooms.Count == 2);
			Assert.NotEqual(PlayersRegistry.rooms[0].roomId, PlayersRegistry.rooms[1].roomId);
		}
		finally
		{
			EngineHost.Reset();
		}
	}

	[Fact]
	public void NetworkManagerFillsTheCallersAnswer()
	{
		int port = Harness.FreePort();
		using var backend = Backend.Start(port, Harness.FreePort());
		Harness.ResetEngine();
		var manager = new GameObject("networkManager").AddComponent<NetworkManager>();
		manager.url = "http://127.0.0.1:" + port + "/api";
		// SendRequest fills the passed answer later, so its success field is polled.
		var answer = new SingInManager.ServerAnswer();
		manager.SendRequest("/getRewards", ref answer);
		Harness.Until(() => answer.response.success == "true");
		Assert.Equal("100", answer.response.data.rewards.gold_for_win);
	}

	[Fact]
	public void SearchWithNoServerWarns()
	{
		// Port 1 has no server. After two frames the client searches, and the screen must show the
		// connection-problem text with the wait screen hidden.
		Harness.StartClient("http://127.0.0.1:1/api");
		Harness.Until(() => Network.instance != null);
		EngineHost.RunFrames(2);
		Network.instance.StartClient();
		Harness.Until(() => Harness.Run("screen").Contains("Проблемы с интернет-соединением"));
		Assert.False(Network.instance.waitScreen.activeSelf);
	}

	[Fact]
	public void OnScreenControlsSetInputAndMoveOnlyInLayoutMode()
	{
		Harness.ResetEngine();
		// The Game scene is built directly, without the host.
		EngineHost.SceneBuilder = Scenes.Build;
		SceneManager.LoadScene("Game");
		EngineHost.Frame();
		var left = Harness.Find("left");
		var trigger = left.GetComponent<EventTrigger>();
		var settings = left.GetComponent<ControlSettings>();
		var drag = new PointerEventData(null) { delta = new Vector2(80, 0) };
		// Pressing the left button sets the move value to -1, and releasing it sets it back to 0.
		trigger.OnPointerDown(drag);
		Assert.Equal(-1, ButtonsInput.GetMoveValue());
		trigger.OnPointerUp(drag);
		Assert.Equal(0, ButtonsInput.GetMoveValue());
		Harness.Run("click kick");
		Assert.True(ButtonsInput.GetKickBool());
		// The kick flag is cleared so it does not carry into later code.
		ButtonsInput.SetKickBool(false);

		// Outside layout mode, a drag leaves the button where it is.
		settings.OnDrag(drag);
		Assert.Equal(0, left.GetComponent<RectTransform>().anchoredPosition.x);
		ControlButtons.buttonSettings = true;
		try
		{
			settings.OnPointerDown(drag);
			Assert.False(trigger.enabled);
			settings.OnDrag(drag);
			settings.OnPointerUp(drag);
			Assert.True(trigger.enabled);
			Assert.Equal(80 / (Screen.width / 800f), left.GetComponent<RectTransform>().anchoredPosition.x, 3);
			var kick = Harness.Find("kick").GetComponent<ControlSettings>();
			kick.OnPointerDown(drag);
			// Pressing the kick button in layout mode makes it not interactable.
			Assert.False(kick.GetComponent<UnityEngine.UI.Button>().interactable);
		}
		finally
		{
			// The layout flag is static, so it is reset even when an assertion fails.
			ControlButtons.buttonSettings = false;
		}
	}
}
