// Registration, sign-in, auto sign-in, password, name, log-out, news, bonuses, key, invite code and sound,
// through the host's Menu scene and the backend stand-in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// Shortcut to the client's UI singleton, which most assertions read and some tests call
	/// directly.
	/// </summary>
	static UIController Ui => UIController.instance;
	/// <summary>
	/// The host's text dump of the visible UI, one "name: value" line per element, which the
	/// assertions search with Contains.
	/// </summary>
	static string Screen() => Harness.Run("screen");
	/// <summary>
	/// Alpha of the field's outline color; Rejected reads a value above 0.9 as the red flash that a
	/// failed check has just started.
	/// </summary>
	static float Outline(string field) => Harness.Find(field).GetComponent<Outline>().effectColor.a;
	/// <summary>
	/// Reads the backend's user under the same lock the tests take for every Store edit; the login
	/// is given in the upper case the backend stores.
	/// </summary>
	static BackendUser User(Backend b, string login) { lock (b.Store) return b.Store.Users.Find(u => u.Login == login); }

	// A click that only checks the form: the outline turns red (alpha 1, then fading) and nothing is sent.
	static void Rejected(string button, params string[] red)
	{
		Harness.Do("click " + button);
		Assert.Null(GameObject.Find("waitScreen"));
		Assert.All(red, f => Assert.True(Outline(f) > 0.9f, f));
	}

	/// <summary>
	/// Fills the sign-in form and submits it, then idles so the reply is handled before the caller
	/// asserts.
	/// </summary>
	static void SignIn(string login, string password)
	{
		Harness.Do("type signLogin " + login, "type signPassword " + password, "click signInButton");
		Harness.Idle();
	}

	[Fact]
	public void RegistrationChecksTheFormAndTheLoginThenSignsInTheNewPlayer()
	{
		using var b = Harness.Serve(out var url);
		// The login is stored as BOBBY, so the lowercase "bobby" typed below is reported as taken.
		lock (b.Store) b.Store.AddUser("BOBBY", "secret1");
		Harness.StartClient(url);
		Harness.Until(() => GameObject.Find("Autorisation") != null);
		Harness.Do("click toRegisterButton", "type regLogin bobby");
		Harness.Idle();
		Assert.Contains("exeptionText: Логин уже занят", Screen());
		Harness.Do("type regLogin abc", "type regPassword secret1", "type confirmPassword secret1");
		// "abc" fails the login check on the client, so only regLogin turns red and no request is
		// sent.
		Rejected("registerButton", "regLogin");
		Harness.Do("type regLogin alice", "type regPassword abc", "type confirmPassword abc");
		Harness.Idle();   // alice is free
		Rejected("registerButton", "regPassword");
		Harness.Do("type regPassword secret1", "type confirmPassword secret2");
		Rejected("registerButton", "confirmPassword");
		// The three rejected clicks created no account; BOBBY is still the only user.
		Assert.Single(b.Store.Users);

		Harness.Do("type confirmPassword secret1", "click registerButton");
		Harness.Enter();
		var s = Screen();
		// A new player starts at level 0 with 1000 gold and 100 gems.
		Assert.Contains("nickname: ALICE\n", s);
		Assert.Contains("level: Level 0\n", s);
		Assert.Contains("gold: 1000\n", s);
		Assert.Contains("gemsText: 100\n", s);
		Assert.Null(GameObject.Find("criticalError"));
		Assert.Null(GameObject.Find("mailCountObj"));   // no news
		// The token the client saved is the one the backend issued for the new account, which
		// later tests rely on for auto sign-in.
		Assert.Equal(User(b, "ALICE").Token, PlayerPrefs.GetString("token"));
	}

	[Fact]
	public void SignInShowsWhatTheBackendHoldsAndAWrongPasswordTheServersError()
	{
		using var b = Harness.Serve(out var url);
		lock (b.Store)
		{
			var u = b.Store.AddUser("ALICE", "secret1");
			(u.Exp, u.Money, u.Gems, u.Wins, u.Loses, u.Deserted) = (63, 1234, 7, 3, 2, 1);
			// Changing a shop price on the backend checks that the signed-in client takes prices
			// from it (asserted at 777 below).
			b.Store.Item(11).price = 777;
		}
		Harness.StartClient(url);
		Harness.Until(() => GameObject.Find("Autorisation") != null);
		Harness.Do("type signLogin ali", "type signPassword secret1");
		// "ali" is too short for the login check, while "alice" passes below; "secre" then fails
		// the password check.
		Rejected("signInButton", "signLogin");
		Harness.Do("type signLogin alice", "type signPassword secre");
		Rejected("signInButton", "signPassword");
		// A well-formed but wrong password reaches the backend, and its error text is shown on the
		// still-open sign-in window.
		SignIn("alice", "wrong12");
		Assert.Contains("exeptionText: Неверный логин или пароль", Screen());
		Assert.NotNull(GameObject.Find("Autorisation"));

		SignIn("alice", "secret1");
		Harness.Enter();
		Harness.Do("click profileButton");
		var s = Screen();
		// summaryMatchesText is wins + loses + deserted, 3 + 2 + 1 = 6.
		foreach (var text in new[] { "nickname: ALICE", "level: Level 2", "statisticRank: 2 ", "gold: 1234", "gemsText: 7",
			"winsText: 3", "losesText: 2", "desertedText: 1", "summaryMatchesText: 6" })
			Assert.Contains(text, s);
		// exp 63: rank 63 / 25 = 2; 13 exp into the rank lights 13 / 5 = 2.6, so 3 stars
		Assert.Equal(3, Ui.stars.Count(x => x.GetComponent<Image>().sprite == Ui.goldStar));
		Assert.Equal(3, Ui.statisticStars.Count(x => x.sprite == Ui.goldStar));
		// Wear 18 is worn and wear 11 not owned for this fresh account.
		Assert.True(Ui.SC.FindWearById(18).isWearing && !Ui.SC.FindWearById(11).bought);
		Assert.Equal(777, Ui.SC.FindWearById(11).price);   // /updateshop
		// Waits for the backend to list ALICE as online after sign-in.
		Harness.Until(() => b.MM.IsOnline("ALICE"));
		Assert.True(SoundManager.instance.GetSoundController("Menu").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void RestartedClientSignsInWithTheSavedTokenOrAsksAgainWhenTheServerDoesNotKnowIt()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.SignUp("alice");
		EngineHost.Quit();
		// samePrefs keeps the saved token, so this start signs in without the form.
		Harness.StartClient(url, samePrefs: true);
		Harness.Enter();
		Assert.Contains("nickname: ALICE\n", Screen());

		EngineHost.Quit();
		// Replacing the backend's token makes the client's saved token unknown on the next start.
		lock (b.Store) b.Store.Users[0].Token = "forgotten";
		Harness.StartClient(url, samePrefs: true);
		Harness.Until(() => GameObject.Find("Autorisation") != null && GameObject.Find("waitScreen") == null);
		Assert.Contains("exeptionText: Сессия не найдена, войдите снова", Screen());
		// No startButton means the menu was not entered.
		Assert.Null(GameObject.Find("startButton"));
	}

	[Fact]
	public void PasswordChangeChecksTheFormAndTheOldPasswordThenReloadsSignedIn()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.SignUp("alice");
		Harness.Do("click settingsButton", "click changePasswordButton", "type oldPassword secret1", "type newPassword new1");
		// "new1" is too short and changeConfirm is still empty, so both fields turn red.
		Rejected("changePasswordConfirm", "newPassword", "changeConfirm");
		Harness.Do("type newPassword secret2", "type changeConfirm secret3");
		// secret2 and secret3 differ; no field names are passed, so this checks only that nothing
		// is sent.
		Rejected("changePasswordConfirm");
		Harness.Do("type oldPassword wrong12", "type changeConfirm secret2", "click changePasswordConfirm");
		Harness.Idle();
		Assert.Contains("exeptionText: Неверный старый пароль", Screen());
		// The wrong old password left the stored password unchanged.
		Assert.Equal("secret1", User(b, "ALICE").Password);

		Harness.Do("type oldPassword secret1", "click changePasswordConfirm");
		Harness.Until(() => GameObject.Find("startButton") != null);   // Menu reloaded, signed in by the token
		Assert.Equal("secret2", User(b, "ALICE").Password);
	}

	[Fact]
	public void NameChangeShowsTheNewName()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.SignUp("alice");
		Harness.Do("click settingsButton", "click changeNameButton", "type nameField alicia", "click setNameButton");
		Harness.Idle();
		Assert.Contains("nickname: ALICIA\n", Screen());
		// Name holds ALICIA while the login stays ALICE, which is how User still finds the
		// account.
		Assert.Equal("ALICIA", User(b, "ALICE").Name);
	}

	[Fact]
	public void ExitAndReloadRemoveTheTokenAndShowTheSignInWindow()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.SignUp("alice");
		Harness.Do("click settingsButton", "click exitButton");
		Harness.Until(() => GameObject.Find("Autorisation") != null);
		// Exit removed the saved token, so a restart would not sign in by itself.
		Assert.False(PlayerPrefs.HasKey("token"));

		SignIn("alice", "secret1");
		Harness.Enter();
		Assert.Contains("nickname: ALICE\n", Screen());
		lock (b.Store) b.Store.Users[0].Token = "forgotten";
		Harness.Do("click buyKeyButton");   // an unknown token (errorcode 21) → the critical error with its reload button
		Harness.Idle();
		Harness.Do("click reloadButton");
		Harness.Until(() => GameObject.Find("Autorisation") != null);
		// The reload after the critical error also removed the token.
		Assert.False(PlayerPrefs.HasKey("token"));
	}

	[Fact]
	public void ProfileListsTheNewsNewestFirstAndTheMenuCountsThem()
	{
		using var b = Harness.Serve(out var url);
		lock (b.Store)
		{
			b.Store.News.Add(new BackendNews { Type = 1, Title = "Обновление", Text = "Новые шапки" });
			b.Store.News.Add(new BackendNews { Type = 2, Title = "Турнир", Text = "В субботу" });
		}
		Harness.StartClient(url);
		Harness.SignUp("alice");
		Assert.Contains("mailCountObj/mailsCount: 2\n", Screen());
		Harness.Do("click pickBonusButton");   // its stats refresh fills the list again
		Harness.Idle();
		Harness.Do("click profileButton");
		var news = Ui.newsList.GetComponentsInChildren<News>();
		// The news were added as Обновление then Турнир, and the list shows them in reverse order,
		// newest first.
		Assert.Equal(new[] { "Турнир", "Обновление" }, news.Select(n => n.newsTitle.text));
		Assert.Equal("В субботу", news[0].newsText.text);
		// Type 2 shows typeSprites[1], so the sprite index is the type minus one.
		Assert.Same(news[0].typeSprites[1], news[0].newsType.sprite);
	}

	[Fact]
	public void LoginBonusShowsTheRunsDayAndPaysItThenTheEverydayBonusGivesAnItemOrCoins()
	{
		using var b = Harness.Serve(out var url);
		lock (b.Store)
		{
			var u = b.Store.AddUser("ALICE", "secret1");
			(u.LoginBonusDay, u.LoginBonusDays) = (DateTime.Today.AddDays(-1), 2);
		}
		Harness.SignIn(url, "alice", "secret1");
		// Index 2, the third day's tile, shows back sprite 1 and the other six show sprite 0.
		Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0 }, Ui.loginBonusDays.Select(d => Array.IndexOf(d.backs, d.dayBack.sprite)));
		Harness.Do("click pickBonusButton");
		Harness.Idle();
		Assert.Contains("gold: 1300\n", Screen());
		Assert.Null(GameObject.Find("LoginBonus"));

		Harness.Do("click everydayBonusButton");
		Harness.Idle();
		// The everyday bonus gave the wear last added to the backend's list, which the client now
		// marks as owned.
		int item = User(b, "ALICE").Bought.Last();
		Assert.True(Ui.SC.FindWearById(item).bought);
		Assert.Contains("SetTrigger(Show)", Ui.GetComponent<Animator>().calls);
		Harness.Until(() => Screen().Contains("bonusTimer: 23:59:59"), 3);
		// After collection the button stays disabled until the timer runs out.
		Assert.False(Harness.Find("everydayBonusButton").GetComponent<Button>().interactable);

		lock (b.Store)   // a day later, owning every wear: the bonus is exchanged for coins
		{
			var u = b.Store.Users[0];
			u.NextEveryDayBonus = DateTime.Now;
			u.Bought.AddRange(b.Store.Items.Select(i => i.id));
		}
		// Called directly because the button is still disabled in the client after the first
		// collection.
		Ui.CollectEverydayBonus();
		Harness.Idle();
		var s = Screen();
		Assert.Contains("exeptionText: Уже имеющийся бонус обменян на 100 монет", s);
		// The 100 coins of the exchange take the 1300 gold to 1400.
		Assert.Contains("gold: 1400\n", s);
	}

	[Fact]
	public void LoginBonusErrorOrUnreadableReplyTakesTheWaitScreenDown()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.SignUp("alice");
		lock (b.Store) b.Store.Users[0].LoginBonusDay = DateTime.Today;   // taken on another device
		Harness.Do("click pickBonusButton");
		Harness.Idle();
		Assert.Contains("exeptionText: Бонус за вход уже получен", Screen());
		// Points the client at a path with no handler, so the next request gets a reply it cannot
		// read as JSON.
		SingInManager.url = url + "/gone";   // answered "Not found", no JSON
		Ui.LoginBonusPick();
		Harness.Idle();
		// An unreadable reply ends in the critical error window instead of leaving the wait screen
		// up.
		Assert.NotNull(GameObject.Find("criticalError"));
	}

	[Fact]
	public void BuyingAKeyCostsGemsUntilThereAreTooFew()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.SignUp("alice");
		Harness.Do("click buyKeyButton");
		Harness.Idle();
		Assert.Contains("exeptionText: Куплено: Ключ разблокировки", Screen());
		Harness.Do("click buyKeyButton");
		Harness.Idle();
		Harness.Do("click buyKeyButton");
		Harness.Idle();
		// Two keys were bought and the third was refused for too few gems.
		Assert.Contains("exeptionText: Не хватает кристаллов!", Screen());
		Assert.Equal(2, Ui.keys_count);
		// Two keys leave the account with 0 gems.
		Assert.Equal((2, 0), (User(b, "ALICE").Keys, User(b, "ALICE").Gems));
	}

	[Fact]
	public void InviteCodeIsCopiedAndAnothersCodeOnlyPaysBoth()
	{
		using var b = Harness.Serve(out var url);
		BackendUser bob;
		lock (b.Store) bob = b.Store.AddUser("BOBBY", "secret1");
		Harness.StartClient(url);
		Harness.SignUp("alice");
		Harness.Do("click profileButton", "click copyInviteButton");
		string own = User(b, "ALICE").InviteCode;
		Assert.Equal(own, Clipboard.text);
		Assert.Contains("inviteCodeText: " + own, Screen());
		Harness.Do("click openInviteWindow");
		var send = Harness.Find("sendInviteButton").GetComponent<Button>();
		// The send button is checked before each typing: disabled at first, after "abc" and after
		// the player's own code, and enabled only after another player's code, even in lower case.
		foreach (var code in new[] { "abc", own.ToLower(), bob.InviteCode.ToLower() })
		{
			Assert.False(send.interactable);
			Harness.Do("type inviteField " + code);
		}
		Assert.True(send.interactable);
		Harness.Do("click sendInviteButton");
		Harness.Idle();
		var s = Screen();
		Assert.Contains("exeptionText: Успешно", s);
		Assert.Contains("gold: 1500\n", s);
		Assert.Null(GameObject.Find("openInviteWindow"));
		// Bob's money is 1500 and InviteMoney records the 500 he got from the invite.
		Assert.Equal((1500, 500), (bob.Money, bob.InviteMoney));
	}

	[Fact]
	public void SoundControllersPlayStepLoopAndTakeTheStoredVolume()
	{
		using var b = Harness.Serve(out var url);
		Harness.StartClient(url);
		Harness.Until(() => GameObject.Find("Autorisation") != null);   // playlists loaded from Resources/Tracks
		var sounds = SoundManager.instance;
		var menu = sounds.GetSoundController("Menu");
		var fans = sounds.GetSoundController("fans");
		Assert.Equal(new[] { "menu_theme", "menu_theme_2" }, menu.playlist.Select(t => t.clipName));
		PlayerPrefs.SetFloat("Volume", 0.3f);
		Harness.SignUp("alice");
		// The Volume saved before sign-in is applied to every sound controller and to the settings
		// slider.
		Assert.All(sounds.listOfControllers, c => Assert.Equal(0.3f, c.GetComponent<AudioSource>().volume));
		Assert.Equal(0.3f, Ui.SC.GC.slider.value);

		// One-second tracks make the switch visible: at 0.5 s the same track plays, at 1.5 s the
		// second, and at 2.5 s the first again, since the playlist has two tracks and wraps.
		menu.playlist.ForEach(t => t.clip.length = 1);   // the menu music steps to the next track, then back to the first
		EngineHost.RunFrames(2);
		var first = menu.GetCurrentTrack().clipName;
		Assert.True(menu.GetComponent<AudioSource>().isPlaying);
		EngineHost.RunFor(0.5f);
		Assert.Equal(first, menu.GetCurrentTrack().clipName);
		EngineHost.RunFor(1);
		Assert.NotEqual(first, menu.GetCurrentTrack().clipName);
		EngineHost.RunFor(1);
		Assert.Equal(first, menu.GetCurrentTrack().clipName);

		fans.playlist.ForEach(t => t.clip.length = 0.5f);
		// With 0.5-second clips, goal_we still plays at 0.3 s, and by 2.3 s the looping fans_loop
		// has taken over at the stored volume.
		fans.PlayWithNextLoop("goal_we");   // a goal's sound, then the crowd's loop
		EngineHost.RunFor(0.3f);
		Assert.Equal("goal_we", fans.GetCurrentTrack().clipName);
		EngineHost.RunFor(2);
		var source = fans.GetComponent<AudioSource>();
		Assert.Equal(("fans_loop", true, true, 0.3f), (fans.GetCurrentTrack().clipName, source.loop, source.isPlaying, source.volume));
		fans.PlayFromLowVolume("goal_we");   // fades in from silence
		// The fade starts near silence and reaches the stored 0.3 within a second.
		Assert.True(source.volume < 0.1f);
		EngineHost.RunFor(1);
		Assert.Equal(0.3f, source.volume);

		// Moving the slider saves the new volume in PlayerPrefs and sets it on every controller.
		Ui.SC.GC.slider.value = 0.8f;   // Setup/volumeSlider
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("Volume"));
		Assert.All(sounds.listOfControllers, c => Assert.Equal(0.8f, c.volume));
	}
}
