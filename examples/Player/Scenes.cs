// Host example: fills each scene the game loads by name, as the Unity player loads its scenes.
// Each scene's roots are built inactive and activated at the end, so Awake runs once all is wired.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static string Mode;

	/// <summary>
	/// Builds nothing when the name matches no case. In prototype mode every name gets the
	/// "prototype " prefix, so only Menu and Game have a match. For example, Mode "prototype" with
	/// name "Server" becomes "prototype Server", which matches no case and builds nothing. With
	/// Mode null or any other value, "Server" runs Server().
	/// </summary>
	public static void Build(string name)
	{
		switch (Mode == "prototype" ? "prototype " + name : name)
		{
			case "prototype Menu": PrototypeMenu(); break;
			case "prototype Game": PrototypeGame(); break;
			case "Preloader": Preloader(); break;
			case "Menu": Menu(); break;
			case "Game": Game(); break;
			case "Server": Server(); break;
			case "Admin": Admin(); break;
		}
	}

	static partial void Game();
	static partial void Server();
	static partial void Admin();

	/// <summary>
	/// Both objects get a null parent, so they sit at the scene root. Unlike Menu, this scene does
	/// not build them under an inactive root.
	/// </summary>
	static void Preloader()
	{
		Kit.Obj("Preloader", null, typeof(Preloader));
		Kit.Text("loadingText", null, "Loading...");
	}

	static partial void MenuAccount(UIController ui, SingInManager sign);
	static partial void MenuShop(UIController ui, SoundManager sounds);
	static partial void MenuSocial(UIController ui);

	static void Menu()
	{
		var root = new GameObject("Canvas");
		root.SetActive(false);
		// The SoundManager is built with a null parent, outside the inactive Canvas root.
		var sounds = Kit.Obj("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
		// Makes one SoundController per name as a child of the SoundManager. Each uses the name
		// both as its controllerName and as its loadFolder, and is added to listOfControllers in
		// this order: Menu, Game, fans, fortune_wheel.
		foreach (var name in new[] { "Menu", "Game", "fans", "fortune_wheel" })
		{
			var controller = Kit.Obj(name, sounds.transform, typeof(AudioSource), typeof(SoundController)).GetComponent<SoundController>();
			controller.controllerName = name;
			controller.loadFolder = name;
			sounds.listOfControllers.Add(controller);
		}
		// UIController, SingInManager and Network share one GameObject, which is why all three are
		// fetched from go.
		var go = Kit.Obj("UI", root.transform, typeof(Animator), typeof(UIController), typeof(SingInManager), typeof(Network));
		var ui = go.GetComponent<UIController>();
		var sign = go.GetComponent<SingInManager>();
		var network = go.GetComponent<Network>();
		// Sets the static instance while root is still inactive, so code that reads
		// Network.instance in Awake finds it.
		Network.instance = network;
		ui.exeption = Kit.Obj("exeption", go.transform, typeof(Animator), typeof(ExeptionWindow));
		Kit.Wire(ui.exeption.GetComponent<ExeptionWindow>());
		sign.waitScreen = Kit.Wire(Kit.Obj("waitScreen", go.transform, typeof(Waiting)).GetComponent<Waiting>());
		network.waitScreen = Kit.Obj("searchScreen", go.transform);
		ui.sendingRequest = Kit.Wire(Kit.Obj("sendingRequest", go.transform, typeof(RequestWindow)).GetComponent<RequestWindow>());
		ui.incomeRequest = Kit.Wire(Kit.Obj("incomeRequest", go.transform, typeof(RequestWindow)).GetComponent<RequestWindow>());
		// Must exist before MenuAccount, MenuShop and MenuSocial run, because Window adds every
		// window it creates to this list.
		ui.UIWindows = new List<GameObject>();

		MenuAccount(ui, sign);
		MenuShop(ui, sounds);
		MenuSocial(ui);

		Kit.Wire(ui, "topPlacePrefab", "requestPrefab", "friendPrefab", "searchResultPrefab", "message", "newsPrefab");
		Kit.Wire(sign);
		// These copy ui fields only after the three menu builders and Kit.Wire(ui) have run, and
		// before Kit.Wire(network).
		network.gameEvents = ui.GameEvents;
		network.warningText = ui.warningText;
		Kit.Wire(network);
		ui.autorise.name = "Autorisation";
		Kit.Loc("title", ui.autorise.transform, 1);
		// RStore and Closed join the window list after the builders, so the next line hides them
		// together with every window made through Window.
		ui.UIWindows.AddRange(new[] { ui.RStore, ui.Closed });
		Kit.Hide(ui.UIWindows.ToArray());
		// Everything listed is hidden while root is still inactive. When root turns on, these
		// objects therefore start out hidden.
		Kit.Hide(ui.criticalError, ui.WarningScreen, ui.MainMenu, ui.PlayerInfo, ui.playerBalance, ui.MenuPrefab, ui.LoadingScreen,
			ui.blackScreen.gameObject, ui.SetName, ui.wheel, ui.chatWindow, ui.inviteWindow, ui.sendingRequest.gameObject,
			ui.incomeRequest.gameObject, sign.waitScreen.gameObject, sign.waitScreen.warning, network.waitScreen);
		root.SetActive(true);
	}

	// A window the menu opens one at a time (UIController.UIWindows).
	static GameObject Window(UIController ui, string name, Transform parent, int title)
	{
		// The window goes into ui.UIWindows whether or not it gets a title.
		var w = Kit.Obj(name, parent);
		ui.UIWindows.Add(w);
		// A title of 0 or less skips the localized "title" child.
		if (title > 0)
			Kit.Loc("title", w.transform, title);
		return w;
	}

	// A menu button that closes the open window and opens this one, as the menu's buttons do.
	static Button Opener(string name, Transform parent, int label, UIController ui, GameObject window)
	{
		var b = Kit.LocButton(name, parent, label, ui, "UnloadAllWindow");
		// Adds SetActive(true) on the window as a persistent listener, after the listener that
		// LocButton sets up to call UnloadAllWindow on ui.
		b.onClick.AddPersistentListener(window, "SetActive", true);
		return b;
	}

	/// <summary>
	/// Puts the button inside the window itself, with label 103 as given, and makes a click call
	/// SetActive(false) on that window.
	/// </summary>
	static Button Closer(string name, GameObject window) => Kit.LocButton(name, window.transform, 103, window, "SetActive", false);

	/// <summary>
	/// Loads from a Resources folder under "UI/". Resources.Load returns null when no sprite has
	/// that path.
	/// </summary>
	static Sprite Sp(string name) => Resources.Load<Sprite>("UI/" + name);
}
