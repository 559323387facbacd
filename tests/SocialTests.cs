// Friends, chat, top players and the friendly match through the host's Menu scene, signed in as ALICE against
// the backend stand-in; in the friendly match the other player (BOBBY) is an MMClient of src/FootballClient (the engine is one per process).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Bolt;
using FootballClient;
using FootballClient.Models;
using UdpKit;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test serves a backend with an HTTP API and an MM server and signs Alice in through the UI.
/// Bob, when present, talks to the MM server directly.
/// </summary>
public class SocialTests
{
	// BOBBY's game reduced to its MM client; ticked while the test waits.
	sealed class Bob : IDisposable
	{
		/// <summary>
		/// With no port argument Bob connects to the MM port used with Harness.Serve.
		/// MMServerDownIsReported passes the port it gave Backend.Start.
		/// </summary>
		public readonly MMClient Mm = new MMClient("BOBBY");
		public Invite Invite;
		public string Game;
		public bool Declined, Canceled;

		public Bob(int port = 26000)
		{
			// Received and created invites both land in Invite, so it holds whichever arrived
			// last, his own or Alice's.
			Mm.OnInviteRecieved = Mm.OnInviteCreated = i => Invite = i;
			Mm.OnInviteAccepted = t => Game = t;
			Mm.OnInviteDeclined = () => Declined = true;
			Mm.OnInviteCanceled = () => Canceled = true;
			Mm.Connect(IPAddress.Loopback, port);
		}

		/// <summary>
		/// Sees ticks Bob's client on every check so his callbacks can update the fields the
		/// condition reads; a plain Harness.Until would not tick him.
		/// </summary>
		public void Sees(Func<bool> what) => Harness.Until(() => { Mm.Tick(); return what(); });
		public void Dispose() => Mm.Disconnect();
	}

	// The game token each Bolt client start connects with (no game server here, so the connect fails).
	class Connects : GlobalEventListener
	{
		public readonly List<string> Tokens = new List<string>();
		/// <summary>
		/// The token is cast to PlayerProtocolToken, and its gameToken shows which game the failed
		/// connect was for.
		/// </summary>
		public override void ConnectFailed(UdpEndPoint endpoint, IProtocolToken token) => Tokens.Add(((PlayerProtocolToken)token).gameToken);
	}

	static BackendUser[] Users(Backend b, params string[] logins)
	{
		// Users are added in argument order, so index 0 is ALICE, the one who signs in.
		lock (b.Store) return logins.Select(l => b.Store.AddUser(l, "secret1")).ToArray();
	}

	static void Friends(Backend b)
	{
		var u = Users(b, "ALICE", "BOBBY");
		// Each user holds their own friends list, so the friendship is added on both sides.
		lock (b.Store) { u[0].Friends.Add(u[1]); u[1].Friends.Add(u[0]); }
	}

	static UIController SignIn(string url)
	{
		Harness.SignIn(url, "alice", "secret1");
		return UnityEngine.Object.FindObjectOfType<UIController>();
	}

	static string Listed(UIController ui) =>
		string.Join(", ", ui.friendsList.Where(f => f.gameObject.activeSelf).Select(f => f.name + " " + f.friendName.text));

	static void OpenFriends(UIController ui, bool online)
	{
		Harness.Run("click friendsButton");
		// The match button's interactable state follows the friend's online state, so this waits
		// for the list to show it.
		Harness.Until(() => ui.friendsList.Count == 1 && ui.friendsList[0].friendlyMatch.interactable == online);
	}

	[Fact]
	public void FriendsSearchAddAcceptRejectFilterAndDelete()
	{
		using var b = Harness.Serve(out var url);
		var u = Users(b, "ALICE", "BOBBY", "CAROL", "DAVID");
		// Alice starts with requests from BOBBY and CAROL.
		lock (b.Store) u[0].Requests.AddRange(new[] { u[1], u[2] });
		var ui = SignIn(url);
		Harness.Run("click friendsButton");
		Harness.Until(() => ui.requestsCountText.text == "2");
		Harness.Run("type searchField da");
		Harness.Run("click searchButton");
		// A two-character search is refused with an error before any request is made.
		Assert.Contains("exeptionText: Введите минимум 3 символа", Harness.Run("screen"));
		Harness.Run("type searchField dav");
		Harness.Run("click searchButton");
		// The lower-case "dav" finds DAVID.
		Harness.Until(() => Listed(ui) == "searchResult(Clone) DAVID");
		Harness.Run("click addFriendButton");
		Harness.Until(() => { lock (b.Store) return u[3].Requests.Contains(u[0]); });

		Harness.Run("click requestsTab");
		Harness.Until(() => Listed(ui) == "request(Clone) BOBBY, request(Clone) CAROL");
		// Accept and reject act on the first listed request: BOBBY is accepted, then CAROL is
		// rejected.
		Harness.Run("click acceptButton");
		Harness.Until(() => Listed(ui) == "request(Clone) CAROL");
		Harness.Run("click rejectButton");
		// With no requests left, the list shows friends, where BOBBY now appears.
		Harness.Until(() => Listed(ui) == "friend(Clone) BOBBY");
		lock (b.Store)
		{
			Assert.Equal(new[] { u[1] }, u[0].Friends);
			Assert.Equal(new[] { u[0] }, u[1].Friends);
			Assert.Empty(u[0].Requests);
		}
		Harness.Run("type filterField CAR");
		// Filtering is applied at once, without a request, so the list is checked right away.
		Assert.Equal("", Listed(ui));
		Harness.Run("type filterField BOB");
		Assert.Equal("friend(Clone) BOBBY", Listed(ui));
		Harness.Run("click deleteFriendButton");
		Harness.Until(() => ui.noFriends.text == "You have no friends yet" && Listed(ui) == "");
		lock (b.Store) Assert.Empty(u[1].Friends);
	}

	[Fact]
	public void ChatShowsHistoryAndSendsMessages()
	{
		using var b = Harness.Serve(out var url);
		var bob = Users(b, "ALICE", "BOBBY")[1];
		lock (b.Store)
		{
			// 50 experience shows as rank 2 on the message.
			bob.Exp = 50;
			b.Store.Chat.Add(new BackendChatLine { User = bob, Text = "hi all" });
		}
		var ui = SignIn(url);
		Harness.Run("click chatButton");
		Harness.Until(() => ui.chatHistory.Count == 1);
		var m = ui.chatHistory[0].GetComponent<ChatMessage>();
		// The info button is shown on another player's message and hidden on Alice's own.
		Assert.Equal(("hi all", "BOBBY", "2", true), (m.messageText.text, m.nickname.text, m.rank.text, m.infoButton.activeSelf));
		Harness.Run("type chatInput a");   // shorter than 2 characters: not sent
		Harness.Run("click sendButton");
		Harness.Run("type chatInput hello world");
		Harness.Run("click sendButton");
		// Two sends give only one new line, because the one-character message was not sent.
		Harness.Until(() => ui.chatHistory.Count == 2);
		m = ui.chatHistory[1].GetComponent<ChatMessage>();
		Assert.Equal(("hello world", "ALICE", false), (m.messageText.text, m.nickname.text, m.infoButton.activeSelf));
		lock (b.Store) Assert.Equal(new[] { "hi all", "hello world" }, b.Store.Chat.Select(l => l.Text));
	}

	[Fact]
	public void ChatPollingKeepsToItsOwnAnswersAndOutlastsTheEverydayBonusAsTheMMTickDoes()
	{
		using var b = Harness.Serve(out var url);
		Friends(b);
		using var bob = new Bob();
		var ui = SignIn(url);
		Harness.Run("click chatButton");   // polls the history every 5 s
		Harness.Run("click friendsButton");
		ui.UpdateChat();   // a poll while the friends list is awaited
		// The friends list still shows BOBBY, so the chat poll's answer was not taken for the
		// friends answer.
		Harness.Until(() => Listed(ui) == "friend(Clone) BOBBY");
		Harness.Run("click everydayBonusButton");
		Harness.Idle();
		lock (b.Store) b.Store.Chat.Add(new BackendChatLine { User = b.Store.Users[1], Text = "hi all" });
		// The wait of 7 s covers one 5 s poll period with room to spare.
		Harness.Until(() => ui.chatHistory.Count == 1, 7);
		bob.Mm.CreateInvite("ALICE");
		// Alice's window opening shows that her MM tick still runs after the everyday bonus.
		bob.Sees(() => ui.incomeRequest.gameObject.activeSelf);
	}

	[Fact]
	public void TopListsPlayersByWins()
	{
		using var b = Harness.Serve(out var url);
		var u = Users(b, "ALICE", "BOBBY", "CAROL");
		lock (b.Store) { u[0].Wins = 1; u[1].Wins = 5; u[2].Wins = 3; }
		var ui = SignIn(url);
		Harness.Run("click topButton");
		Harness.Until(() => ui.topPlaces.Count == 3);
		// Players are ordered by wins, most first, with positions counted from 1.
		Assert.Equal(new[] { "1 BOBBY 5", "2 CAROL 3", "3 ALICE 1" },
			ui.topPlaces.Select(p => p.GetComponent<PlayerTop>()).Select(p => p.position.text + " " + p.nickname.text + " " + p.scores.text));
	}

	[Fact]
	public void FriendlyMatchAcceptedStartsOnOneGameToken()
	{
		using var b = Harness.Serve(out var url);
		Friends(b);
		using var bob = new Bob();
		var ui = SignIn(url);
		// The probe's listener records each failed Bolt connect and its game token.
		var connects = new GameObject("probe").AddComponent<Connects>();
		OpenFriends(ui, true);
		Harness.Run("click friendlyMatchButton");
		// The wait text is shown right after the click, before any answer.
		Assert.True(ui.sendingRequest.answerWaitText.gameObject.activeInHierarchy);
		bob.Sees(() => bob.Invite?.Sender.Token == "ALICE");
		bob.Mm.AcceptInvite(bob.Invite.Token);
		// Accepting gives Bob a game token. Alice's client then starts Bolt with that token, and
		// the connect fails, since no game server exists here.
		bob.Sees(() => bob.Game != null && connects.Tokens.Count == 1);
		Assert.Equal(bob.Game, connects.Tokens[0]);
		Assert.False(ui.sendingRequest.gameObject.activeSelf);
		// The failed connect closes the sending window and shows the connection warning.
		Assert.Contains("Проблемы с интернет-соединением", ui.warningText.text);

		// Bob invites: Alice's window opens, her accept starts the match on Bob's new token
		bob.Mm.CreateInvite("ALICE");
		Harness.Until(() => ui.incomeRequest.gameObject.activeSelf);
		Assert.Equal("Игрок BOBBY хочет сыграть с вами матч, хотите сыграть?", ui.incomeRequest.requestText.text);
		Harness.Run("click acceptRequestButton");
		// The second accepted invite carries a new token, different from the first.
		bob.Sees(() => bob.Game != connects.Tokens[0] && connects.Tokens.Count == 2);
		Assert.Equal(bob.Game, connects.Tokens[1]);
		Assert.False(ui.incomeRequest.gameObject.activeSelf);
	}

	[Fact]
	public void FriendlyInviteRejectedOrCanceled()
	{
		using var b = Harness.Serve(out var url);
		Friends(b);
		using var bob = new Bob();
		var ui = SignIn(url);
		bob.Mm.CreateInvite("ALICE");
		bob.Sees(() => bob.Invite != null && ui.incomeRequest.gameObject.activeSelf);
		// Bob's cancel closes Alice's window without her clicking anything.
		bob.Mm.CancelInvite(bob.Invite.Token);
		Harness.Until(() => !ui.incomeRequest.gameObject.activeSelf);
		bob.Mm.CreateInvite("ALICE");
		Harness.Until(() => ui.incomeRequest.gameObject.activeSelf);
		Harness.Run("click rejectRequestButton");
		// Alice's reject reaches Bob as a decline.
		bob.Sees(() => bob.Declined);
		Assert.False(ui.incomeRequest.gameObject.activeSelf);

		OpenFriends(ui, true);
		Harness.Run("click friendlyMatchButton");
		// Invite now holds Alice's invite, which replaced his own.
		bob.Sees(() => bob.Invite.Sender.Token == "ALICE");
		bob.Mm.DeclineInvite(bob.Invite.Token);
		// Bob's decline swaps the wait text for the rejected text.
		Harness.Until(() => ui.sendingRequest.requestRejectedText.gameObject.activeSelf);
		Assert.Equal("Игрок BOBBY отклонил матч", ui.sendingRequest.requestRejectedText.text);
		Assert.False(ui.sendingRequest.answerWaitText.gameObject.activeSelf);
		// Invite is cleared so the next wait sees only the new invite.
		bob.Invite = null;
		bob.Canceled = false;   // set by his own cancel above
		Harness.Run("click friendlyMatchButton");
		bob.Sees(() => bob.Invite != null);
		EngineHost.RunFor(1.5f);   // Alice's MM tick (once a second) takes in her created invite
		Harness.Run("click cancelRequestButton");
		// Alice's cancel reaches Bob.
		bob.Sees(() => bob.Canceled);
		Assert.False(ui.sendingRequest.gameObject.activeSelf);
		bob.Mm.CreateInvite("ALICE");
		Harness.Until(() => ui.incomeRequest.gameObject.activeSelf);   // her canceled invite does not block the next
	}

	[Fact]
	public void InviteNeedsTheFriendOnline()
	{
		using var b = Harness.Serve(out var url);
		Friends(b);
		var ui = SignIn(url);
		OpenFriends(ui, false);
		Harness.Run("click friendlyMatchButton");
		// With Bob offline the match button is not usable, so no sending window opens.
		Assert.False(ui.sendingRequest.gameObject.activeSelf);

		// listed online, gone before the invitation: the MM server refuses it
		using (new Bob())
		{
			Harness.Until(() => b.MM.IsOnline("BOBBY"));   // logged in before the list is asked for
			OpenFriends(ui, true);
		}
		// Once Bob disconnects, the server counts him offline, though Alice's list still shows him
		// online.
		Harness.Until(() => !b.MM.IsOnline("BOBBY"));
		var logs = new List<string>();
		Debug.logger.logEnabled = true;   // UIController.Awake turns the log off
		Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		Harness.Run("click friendlyMatchButton");
		// The MM server's refusal reaches Alice only as a log line.
		Harness.Until(() => logs.Contains("Player BOBBY is not online"));
	}

	[Fact]
	public void MMServerDownIsReported()
	{
		int port = Harness.FreePort(), mm = Harness.FreePort();
		// The MM server runs on its own free port, which Bob connects to; Alice's client still
		// reports the MM server offline at sign-in.
		using var b = Backend.Start(port, mm);
		var url = "http://127.0.0.1:" + port + "/api";
		Friends(b);
		using var bob = new Bob(mm);
		var ui = SignIn(url);
		Assert.Contains("exeptionText: MM server is offline", Harness.Run("screen"));
		OpenFriends(ui, true);
		Harness.Run("click friendlyMatchButton");
		// Without an MM connection, the match click shows an error and opens no sending window.
		Assert.Contains("exeptionText: You are not connected, please, restart the game", Harness.Run("screen"));
		Assert.False(ui.sendingRequest.gameObject.activeSelf);
	}
}
