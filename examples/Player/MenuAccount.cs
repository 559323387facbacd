// Host example: the Menu scene's account part as the scene holds it for UIController and SingInManager — sign-in and
// registration, loading screen, main menu, profile and statistics, news, login bonus, settings, name, invite, errors.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds the account UI under the UIController's transform. It fills fields of both ui and
	/// sign, and some objects go to both: the sign-in window is held as sign.autorisation and
	/// ui.autorise.
	/// </summary>
	static partial void MenuAccount(UIController ui, SingInManager sign)
	{
		var t = ui.transform;
		var auth = sign.autorisation = ui.autorise = Window(ui, "Autorisation", t, 0);
		Kit.Loc("loginLabel", auth.transform, 3);
		sign.signLogin = Kit.Input("signLogin", auth.transform);
		Kit.Loc("passwordLabel", auth.transform, 4);
		// The login field shows its text through the same Text that ui.login holds.
		sign.signLogin.textComponent = ui.login = Kit.Text("text", sign.signLogin.transform);
		sign.signPassword = Kit.Input("signPassword", auth.transform);
		ui.password = Kit.Text("text", sign.signPassword.transform);
		// SignIn gets the sign-in window as its argument, through a persistent listener.
		sign.loginButton = Kit.LocButton("signInButton", auth.transform, 1, sign, "SignIn", auth);
		var reg = Kit.Obj("regWindow", auth.transform);
		// This button activates the registration window, which is set inactive once all its
		// children are built.
		Kit.LocButton("toRegisterButton", auth.transform, 2, reg, "SetActive", true);
		Kit.Loc("title", reg.transform, 2);
		Kit.Loc("loginLabel", reg.transform, 3);
		sign.regLogin = Kit.Input("regLogin", reg.transform);
		// CheckLogin runs each time editing of the registration login ends.
		sign.regLogin.onEndEdit.AddPersistentListener(sign, "CheckLogin");
		Kit.Loc("passwordLabel", reg.transform, 4);
		sign.regPassword = Kit.Input("regPassword", reg.transform);
		Kit.Loc("confirmLabel", reg.transform, 5);
		sign.confirmPassword = Kit.Input("confirmPassword", reg.transform);
		// Registration gets the registration window as its argument.
		sign.registerButton = Kit.LocButton("registerButton", reg.transform, 2, sign, "Registration", reg);
		Closer("regCloseButton", reg);
		reg.SetActive(false);

		ui.LoadingScreen = Kit.Obj("LoadingScreen", t);
		Kit.LocButton("startButton", ui.LoadingScreen.transform, 112, ui, "GameStart");

		ui.PlayerInfo = Kit.Obj("PlayerInfo", t);
		ui.nickname = Kit.Text("nickname", ui.PlayerInfo.transform);
		ui.level = Kit.Text("level", ui.PlayerInfo.transform);
		// There are five stars, star1 to star5, at indexes 0 to 4, each an Image.
		ui.stars = new GameObject[5];
		for (int i = 0; i < 5; i++)
			ui.stars[i] = Kit.Obj("star" + (i + 1), ui.PlayerInfo.transform, typeof(Image));
		ui.goldStar = Sp("goldStar");
		ui.EmptyStar = Sp("emptyStar");
		ui.playerBalance = Kit.Obj("playerBalance", t);
		ui.gold = Kit.Text("gold", ui.playerBalance.transform);
		ui.gemsText = Kit.Text("gemsText", ui.playerBalance.transform);
		Kit.LocButton("buyKeyButton", ui.playerBalance.transform, 114, ui, "BuyKey");

		// This sets ui.MainMenu and takes its transform in one expression.
		var menu = (ui.MainMenu = Kit.Obj("MainMenu", t)).transform;
		var profile = ui.profile = Window(ui, "profile", t, 20);
		// Both buttons call LoadUI, with the argument "Profile" here and "Setup" for settings.
		var profileButton = Kit.LocButton("profileButton", menu, 20, ui, "LoadUI", "Profile");
		ui.mailCountObj = Kit.Obj("mailCountObj", profileButton.transform);
		ui.mailsCount = Kit.Text("mailsCount", ui.mailCountObj.transform);
		// The daily bonus button has no translated label, only the bonusTimer text as its child.
		var bonusButton = Kit.Button("everydayBonusButton", menu, ui, "CollectEverydayBonus");
		ui.bonusTimer = Kit.Text("bonusTimer", bonusButton.transform);
		ui.reward = Kit.Add<Image>("reward", t);
		ui.Setup = Window(ui, "Setup", t, 13);
		Kit.LocButton("settingsButton", menu, 13, ui, "LoadUI", "Setup");

		var p = profile.transform;
		// These lists are created empty here. loginBonusDays is filled by the login bonus loop
		// further down.
		ui.statisticStars = new List<Image>();
		ui.infoWears = new List<Image>();
		ui.loginBonusDays = new List<LoginDay>();
		ui.statisticName = Kit.Text("statisticName", p);
		ui.statisticRank = Kit.Text("statisticRank", p);
		for (int i = 0; i < 5; i++)
			ui.statisticStars.Add(Kit.Add<Image>("statisticStar" + (i + 1), p));
		Kit.Loc("winsLabel", p, 21);
		ui.winsText = Kit.Text("winsText", p);
		Kit.Loc("losesLabel", p, 22);
		ui.losesText = Kit.Text("losesText", p);
		ui.desertedText = Kit.Text("desertedText", p);
		ui.summaryMatchesText = Kit.Text("summaryMatchesText", p);
		// There are six wear images, infoWear0 to infoWear5.
		for (int i = 0; i < 6; i++)
			ui.infoWears.Add(Kit.Add<Image>("infoWear" + i, p));
		Kit.Loc("newsLabel", p, 17);
		ui.newsList = Kit.Obj("newsList", p).transform;
		// The three type sprites keep their order. Wire then fills the news prefab's remaining
		// empty fields.
		var news = Kit.Prefab("news", typeof(News)).GetComponent<News>();
		news.typeSprites = new List<Sprite> { Sp("news1"), Sp("news2"), Sp("news3") };
		ui.newsPrefab = Kit.Wire(news).gameObject;
		Kit.Loc("inviteLabel", p, 113);
		ui.inviteCodeText = Kit.Text("inviteCodeText", p);
		ui.inviteMoneyText = Kit.Text("inviteMoneyText", p);
		Kit.LocButton("copyInviteButton", p, 28, ui, "CopyInviteCode", ui.inviteCodeText);
		var invite = ui.inviteWindow = Kit.Obj("inviteWindow", t);
		// The invite window opens from the profile but sits under the UIController's transform,
		// not under the profile.
		ui.openInviteWindow = Kit.LocButton("openInviteWindow", p, 27, invite, "SetActive", true).gameObject;
		Closer("profileCloseButton", profile);
		Kit.Loc("title", invite.transform, 27);
		var code = Kit.Input("inviteField", invite.transform);
		// CheckInviteCode runs on every change and gets the field. The send button starts not
		// interactable.
		code.onValueChanged.AddPersistentListener(ui, "CheckInviteCode", code);
		ui.sendInviteButton = Kit.LocButton("sendInviteButton", invite.transform, 23, ui, "EnterInvite", code);
		ui.sendInviteButton.interactable = false;
		Closer("inviteCloseButton", invite);

		ui.LoginBonus = Window(ui, "LoginBonus", t, 100);
		// There are seven days, each with two background sprites. The reward text is 100 times the
		// day: 100 on day 1, 700 on day 7.
		for (int i = 1; i <= 7; i++)
		{
			var day = Kit.Obj("day" + i, ui.LoginBonus.transform, typeof(LoginDay)).GetComponent<LoginDay>();
			day.dayBack = Kit.Add<Image>("dayBack", day.transform);
			day.backs = new[] { Sp("dayBack"), Sp("dayActiveBack") };
			Kit.Text("reward", day.transform, (100 * i).ToString());
			ui.loginBonusDays.Add(day);
		}
		Kit.LocButton("pickBonusButton", ui.LoginBonus.transform, 31, ui, "LoginBonusPick");

		var s = ui.Setup.transform;
		// The password window lives under Setup and is hidden once its fields and buttons are
		// built.
		var password = Kit.Obj("passwordWindow", s);
		Kit.LocButton("changePasswordButton", s, 25, password, "SetActive", true);
		sign.oldPassword = Kit.Input("oldPassword", password.transform);
		sign.newPassword = Kit.Input("newPassword", password.transform);
		sign.changeConfirm = Kit.Input("changeConfirm", password.transform);
		Kit.LocButton("changePasswordConfirm", password.transform, 25, sign, "ChangePassword", password);
		Closer("passwordCloseButton", password);
		password.SetActive(false);
		// SetName sits under the UIController's transform and is opened from the settings window.
		var setName = ui.SetName = Kit.Obj("SetName", t);
		Kit.LocButton("changeNameButton", s, 26, setName, "SetActive", true);
		Kit.LocButton("exitButton", s, 14, ui, "Exit");
		Kit.LocButton("setupCloseButton", s, 103, ui, "UnloadAllWindow");
		Kit.Loc("title", setName.transform, 26);
		ui.nameField = Kit.Input("nameField", setName.transform);
		Kit.LocButton("setNameButton", setName.transform, 26, ui, "NameSet", ui.nameField);
		ui.setNameClose = Closer("setNameClose", setName).gameObject;

		ui.criticalError = Kit.Obj("criticalError", t);
		Kit.Loc("text", ui.criticalError.transform, 107);
		Kit.LocButton("reloadButton", ui.criticalError.transform, 108, ui, "ReloadGame");
		ui.WarningScreen = Kit.Obj("WarningScreen", t);
		ui.warningText = Kit.Text("warningText", ui.WarningScreen.transform);
		Kit.LocButton("warningReloadButton", ui.WarningScreen.transform, 108, ui, "ReloadGame");
		// sign.waitScreen and its warning object must already be set before this runs, or this
		// access throws.
		Kit.Loc("text", sign.waitScreen.warning.transform, 107);
		Kit.LocButton("reloadAppButton", sign.waitScreen.warning.transform, 108, sign.waitScreen, "ReloadApp");
	}
}
