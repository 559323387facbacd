// Host example: the Menu scene's shop part as the scene holds it — the catalog (Data.json) in ShopController and
// WearStock, the player preview (GameController), shop window, item info, bonus slots, arena bonuses, fortune wheel.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The shop object stays active (its coroutines serve the arena too; UpdateSlots reads its slot button's label);
	// its window is one of the menu's windows.
	static partial void MenuShop(UIController ui, SoundManager sounds)
	{
		// Every part built here hangs under the UI root: the shop object, MenuPrefab, the Arena
		// window and the wheel.
		var t = ui.transform;
		var menu = ui.MainMenu.transform;
		// One chained assignment creates the "shop" object with a ShopController. It stores the
		// GameObject in ui.shop and the controller in both ui.SC and sc.
		var sc = ui.SC = (ui.shop = Kit.Obj("shop", t, typeof(ShopController))).GetComponent<ShopController>();
		sc.UIcontroller = ui;
		// The Data.json text is read once and parsed twice. JsonUtility fills the wear records,
		// and JsonDocument below reads their sprite fields as instance ids.
		var json = Resources.Load<TextAsset>("Data").text;
		sc.wears = JsonUtility.FromJson<ShopController.ListHolder>(json).wears;
		using var doc = JsonDocument.Parse(json);
		var art = doc.RootElement.GetProperty("wears");
		// Index i of the JSON "wears" array is paired with sc.wears[i], so both parses must see
		// the same list in the same order. A JSON array shorter than sc.wears makes art[i] throw.
		for (int i = 0; i < sc.wears.Count; i++)
		{
			sc.wears[i].Sprite = Art(art[i], "Sprite");
			sc.wears[i].hair = Art(art[i], "hair");
			sc.wears[i].foot = Art(art[i], "foot");
		}
		// WearStock is made at the scene root (null parent), not under the UI, and only gets its
		// shop link here.
		Kit.Obj("WearStock", null, typeof(WearStock)).GetComponent<WearStock>().shop = sc;

		ui.MenuPrefab = Kit.Obj("MenuPrefab", t);
		// A single GameController serves as ui.Controller and as sc.GC, so the menu and the shop
		// work on the same preview player.
		var gc = ui.Controller = sc.GC = Kit.Obj("player", ui.MenuPrefab.transform, typeof(GameController)).GetComponent<GameController>();
		gc.shop = sc;
		gc.wearsPlaces = new List<Image>();
		// The order of these six names matters: the assignments below take hair, hat, head, mask,
		// collar and shoe from wearsPlaces by index 0–5.
		foreach (var name in new[] { "hair", "hat", "head", "mask", "collar", "shoe" })
			gc.wearsPlaces.Add(Kit.Add<Image>(name, gc.transform));
		gc.hair = gc.wearsPlaces[0];
		gc.hat = gc.wearsPlaces[1];
		gc.head = gc.wearsPlaces[2];
		gc.mask = gc.wearsPlaces[3];
		gc.collar = gc.wearsPlaces[4];
		gc.shoe = gc.wearsPlaces[5];
		Kit.Loc("volumeLabel", ui.Setup.transform, 24);
		gc.slider = Kit.Add<Slider>("volumeSlider", ui.Setup.transform);
		// The volume slider has two persistent listeners. GameController.SetVolume gets the
		// slider's value, and SoundManager.SetVolumeForAllControllers is called with the slider
		// itself as its fixed argument.
		gc.slider.onValueChanged.AddPersistentListener(gc, "SetVolume");
		gc.slider.onValueChanged.AddPersistentListener(sounds, "SetVolumeForAllControllers", gc.slider);
		gc.MoneyCount = ui.gold;
		// Wire runs after the explicit assignments. It skips fields that already hold an object,
		// and it only makes lists that are still null. So wearsPlaces, slider and MoneyCount stay
		// as set, and only the remaining empty engine-typed fields get placeholder children.
		Kit.Wire(gc);

		var win = Window(ui, "shopWindow", ui.shop.transform, 7);
		var w = win.transform;
		// Besides what Opener sets up, the shop button also calls ShopController.GoMenuUp.
		Opener("shopButton", menu, 7, ui, win).onClick.AddPersistentListener(sc, "GoMenuUp");
		Kit.LocButton("shopCloseButton", w, 103, ui, "UnloadAllWindow");
		// The category strip is the shop's swipeObj, the object the up/down buttons move with
		// MoveSwipeObj(-1) and MoveSwipeObj(1).
		var cats = (sc.swipeObj = Kit.Obj("categories", w)).transform;
		// Tab's arguments are the label id, wear type, costume id and legendary flag. The costumes
		// tab uses type 2 with costume 1. Bonuses, specific and legendary all use type 6, and only
		// legendary sets the flag.
		Tab(sc, "hatsButton", cats, 117, 1, 0, false);
		Tab(sc, "headsButton", cats, 118, 2, 0, false);
		Tab(sc, "masksButton", cats, 119, 3, 0, false);
		Tab(sc, "collarsButton", cats, 120, 4, 0, false);
		Tab(sc, "shoesButton", cats, 121, 5, 0, false);
		Tab(sc, "costumesButton", cats, 30, 2, 1, false);
		Tab(sc, "bonusesButton", cats, 29, 6, 0, false);
		Kit.LocButton("slotsButton", cats, 109, sc, "EnableItems", false);
		sc.tabButtons = Kit.Obj("tabButtons", w);
		Tab(sc, "specificButton", sc.tabButtons.transform, 123, 6, 0, false);
		Tab(sc, "legendaryButton", sc.tabButtons.transform, 122, 6, 0, true);
		sc.UpDownButtons = new[] { Kit.Button("upButton", w, sc, "MoveSwipeObj", -1), Kit.Button("downButton", w, sc, "MoveSwipeObj", 1) };
		sc.swipeLeft = Kit.Button("swipeLeft", w, sc, "NextWears", -1).gameObject;
		sc.swipeRight = Kit.Button("swipeRight", w, sc, "NextWears", 1).gameObject;
		sc.tip = Kit.Text("tip", w);
		sc.confirmText = Kit.Text("confirmText", w);
		sc.itemLight = Kit.Obj("itemLight", w);
		sc.items = new List<ShopItem>();
		// Three item cards are built. Each card's Button passes the card's own BuyButton to
		// SetItemToButton, and the same BuyButton is also added to sc.buyButtons.
		for (int i = 1; i <= 3; i++)
		{
			var item = Kit.Obj("item" + i, w, typeof(ShopItem), typeof(BuyButton), typeof(Button));
			var si = item.GetComponent<ShopItem>();
			item.GetComponent<Button>().onClick.AddPersistentListener(sc, "SetItemToButton", item.GetComponent<BuyButton>());
			si.labelObject = Kit.Obj("labelObject", item.transform);
			si.label = Kit.Text("label", si.labelObject.transform);
			si.itemCount = Kit.Text("itemCount", Kit.Obj("countObj", item.transform).transform);
			si.bonusPlace = Kit.Obj("bonusPlace", item.transform);
			si.bonus = Kit.Add<Image>("bonus", si.bonusPlace.transform);
			// The card is wired only after its label, count and bonus children exist, so Wire
			// fills just what is left.
			sc.items.Add(Kit.Wire(si));
			sc.buyButtons.Add(item.GetComponent<BuyButton>());
		}
		sc.buyItem = Kit.Add<Button>("buyButton", w);
		Kit.Loc("label", sc.buyItem.transform, 60);
		sc.ConfirmWear = Kit.LocButton("wearButton", w, 58, sc, "SetWear");

		// The info window is a child of the shop window, and the shop's infoButton calls its Init.
		var info = sc.infoWindow = Kit.Obj("infoWindow", w, typeof(ItemInfoWindow)).GetComponent<ItemInfoWindow>();
		sc.infoItem = Kit.LocButton("infoButton", w, 61, info, "Init");
		info.buyButton = Kit.Add<Button>("infoBuyButton", info.transform);
		Kit.Loc("label", info.buyButton.transform, 60);
		info.conditions = new List<ItemCondition>();
		for (int i = 1; i <= 3; i++)
		{
			var c = Kit.Obj("condition" + i, info.transform, typeof(ItemCondition)).GetComponent<ItemCondition>();
			c.rankSprite = Sp("rank");
			c.complete = Sp("complete");
			c.noComplete = Sp("noComplete");
			info.conditions.Add(Kit.Wire(c));
		}
		info.noConditions = Kit.Loc("noConditions", info.transform, 125);
		Closer("infoCloseButton", info.gameObject);
		// The info window is wired first and then deactivated, so it starts hidden with all its
		// fields filled.
		Kit.Wire(info).gameObject.SetActive(false);

		sc.slotWindow = Kit.Obj("slotWindow", w);
		Kit.Loc("title", sc.slotWindow.transform, 109);
		sc.slots = new List<BonusSlot>();
		// Six bonus slots are made, each with a lock image that BonusSlot.SetLockState turns on or
		// off. The slot window starts inactive.
		for (int i = 1; i <= 6; i++)
		{
			var slot = Kit.Obj("slot" + i, sc.slotWindow.transform, typeof(BonusSlot)).GetComponent<BonusSlot>();
			slot.lockImage = Kit.Add<Image>("lock", slot.transform);
			sc.slots.Add(slot);
		}
		sc.slotWindow.SetActive(false);
		// The buy-slot button sits under the shop object, not the shop window, and shows its price
		// in a child text.
		sc.buySlotButton = Kit.Button("buySlotButton", ui.shop.transform, sc, "BuySlot");
		Kit.Text("price", sc.buySlotButton.transform);
		// ShopController is wired last, after every field this method sets, so none of them is
		// replaced.
		Kit.Wire(sc);

		var arena = ui.Arena = Window(ui, "Arena", t, 15);
		var ab = arena.AddComponent<ArenaAnotherBonuses>();
		ab.shop = sc;
		ab.content = Kit.Obj("content", arena.transform).transform;
		// Six arena bonus entries are made in reverse order (6 down to 1), all inactive. A
		// separate prefab copy, built by the same helper, is kept in bonusPrefab.
		for (int i = 6; i >= 1; i--)
			ArenaBonusObj(Kit.Obj("arenaBonus" + i, ab.content, typeof(Button), typeof(ArenaBonus))).SetActive(false);
		ab.bonusPrefab = ArenaBonusObj(Kit.Prefab("arenaBonus", typeof(Button), typeof(ArenaBonus)));
		Kit.LocButton("changeTypeButton", arena.transform, 122, ab, "ChangeType");
		Kit.LocButton("confirmSetButton", arena.transform, 124, ab, "ConfirmSet");
		Kit.LocButton("arenaCloseButton", arena.transform, 103, ui, "UnloadAllWindow");
		// The menu's arena button opens the window through UIController.LoadUI("Arena").
		Kit.LocButton("arenaButton", menu, 15, ui, "LoadUI", "Arena");
		var slots = Kit.Obj("arenaSlots", menu).transform;
		ui.arenaSlots = new List<Image>();
		for (int i = 1; i <= 6; i++)
			ui.arenaSlots.Add(Kit.Add<Image>("arenaSlot" + i, slots));

		var wheel = ui.wheel = Kit.Obj("wheel", t, typeof(FortuneWheel));
		var fw = wheel.GetComponent<FortuneWheel>();
		Kit.Loc("title", wheel.transform, 16);
		// There are eight (count, name) pairs, one per wheel sector in order. Sector N gets pair
		// N−1 and the sprite "sectorN".
		var prizes = new[] { (100, "золота"), (10, "кристаллов"), (1, "предмет"), (300, "золота"), (1, "ключ"), (50, "золота"), (25, "кристаллов"), (1, "предмет") };
		for (int i = 0; i < 8; i++)
		{
			var sector = Kit.Obj("sector" + (i + 1), wheel.transform, typeof(Image), typeof(WheelSector)).GetComponent<WheelSector>();
			(sector.count, sector.prizeName) = prizes[i];
			sector.image = Sp("sector" + (i + 1));
			// fw.sectors starts as an empty list from FortuneWheel's field initializer, so adding
			// to it here needs no setup.
			fw.sectors.Add(sector.gameObject);
		}
		// Both spin buttons call WheelRotate: the free button passes true and the donate button
		// passes false.
		fw.free = Kit.LocButton("freeSpinButton", wheel.transform, 110, ui, "WheelRotate", true);
		fw.donate = Kit.LocButton("donateSpinButton", wheel.transform, 111, ui, "WheelRotate", false);
		fw.prizeWindow = Kit.Obj("prizeWindow", wheel.transform);
		var panel = Kit.Obj("panel", fw.prizeWindow.transform).transform;
		fw.prizeLabel = Kit.Text("prizeLabel", panel);
		fw.prizeImage = Kit.Add<Image>("prizeImage", panel);
		Closer("prizeOkButton", fw.prizeWindow);
		fw.prizeWindow.SetActive(false);
		Closer("wheelCloseButton", wheel);
		// The wheel button's persistent listener targets the wheel GameObject itself and calls
		// SetActive(true).
		var wheelButton = Kit.LocButton("wheelButton", menu, 16, wheel, "SetActive", true);
		ui.freeFortuneTip = Kit.Loc("freeFortuneTip", wheelButton.transform, 110).gameObject;
	}

	// A wear's art as the scene holds it: a placeholder sprite per instance id in Data.json (0: none).
	static Sprite Art(JsonElement wear, string field)
	{
		// This reads wear[field].instanceID. An id of 0 gives no sprite; any other id loads
		// "Wears/<id>", so 1234 loads "Wears/1234". A missing property throws from GetProperty.
		int id = wear.GetProperty(field).GetProperty("instanceID").GetInt32();
		return id == 0 ? null : Resources.Load<Sprite>("Wears/" + id);
	}

	static void Tab(ShopController sc, string name, Transform parent, int label, int type, int costume, bool legendary)
	{
		var b = Kit.Obj(name, parent, typeof(Button), typeof(MenuButton)).GetComponent<MenuButton>();
		b.wearType = type;
		b.costumeId = costume;
		b.legendary = legendary;
		// Each tab's onClick passes its own MenuButton, which carries the wear type, costume id
		// and legendary flag set above.
		b.GetComponent<Button>().onClick.AddPersistentListener(sc, "SetCurrentTabItems", b);
		Kit.Loc("label", b.transform, label);
	}

	/// <summary>
	/// Used both for the six scene entries and for the inactive prefab. The object is returned so
	/// the caller can deactivate it or keep it as bonusPrefab.
	/// </summary>
	static GameObject ArenaBonusObj(GameObject go)
	{
		var b = go.GetComponent<ArenaBonus>();
		b.itemPrice = Kit.Obj("itemPrice", go.transform);
		b.itemPriceText = Kit.Text("itemPriceText", b.itemPrice.transform);
		b.countObj = Kit.Obj("countObj", go.transform);
		b.itemCountText = Kit.Text("itemCountText", b.countObj.transform);
		// The selection mark is a text child holding a check sign, stored as selectedObj.
		b.selectedObj = Kit.Text("selectedObj", go.transform, "✓").gameObject;
		// Wire runs before the Click listener is added and after the price, count and selection
		// children are set. So it only fills ArenaBonus fields that are still empty.
		Kit.Wire(b);
		go.GetComponent<Button>().onClick.AddPersistentListener(b, "Click");
		return go;
	}
}
