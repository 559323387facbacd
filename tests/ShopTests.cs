// Shop, bonus slots, arena bonuses and fortune wheel through the host's Menu scene and the backend stand-in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts its own backend through SignIn and disposes it with using, so no backend state
/// carries over between tests. The client is driven by Harness.Run commands that address objects by
/// name.
/// </summary>
public class ShopTests
{
	// A player the backend holds (setup changes it first), signed in through the sign-in window.
	static Backend SignIn(Action<BackendUser> setup = null)
	{
		// If adding the user or signing in throws, the catch disposes the backend before
		// rethrowing, because the caller never receives it to dispose.
		var b = Harness.Serve(out var url);
		try
		{
			// Every access to b.Store in these tests takes this lock. The user and the setup
			// changes are made inside one lock, so both are complete before the sign-in reads
			// them.
			lock (b.Store)
			{
				var u = b.Store.AddUser("ALICE", "secret1");
				setup?.Invoke(u);
			}
			Harness.SignIn(url, "alice", "secret1");
			return b;
		}
		catch
		{
			b.Dispose();
			throw;
		}
	}

	static T Read<T>(Backend b, Func<BackendUser, T> read)
	{
		// Users[0] is the one user SignIn adds. The read runs under the store lock, so a tuple
		// such as (Keys, Money) comes from one moment.
		lock (b.Store) return read(b.Store.Users[0]);
	}

	/// <summary>
	/// The screen command returns the visible UI as "path: text" entries, which the tests search
	/// with Contains.
	/// </summary>
	static string Screen() => Harness.Run("screen");

	// Runs the commands, then waits until the screen shows text (requests overlap, so the wait screen tells little).
	static void Shows(string text, params string[] commands)
	{
		foreach (var c in commands)
			Harness.Run(c);
		EngineHost.RunUntil(() => Screen().Contains(text));
		// The check is repeated after the wait, so a wait that ends without the text fails the
		// test here.
		Assert.Contains(text, Screen());
	}

	/// <summary>
	/// Only active ArenaBonus objects with a matching bonus id count, and bonus?.id skips those
	/// with no bonus set. First throws if none is shown, so the arena must already be open.
	/// </summary>
	static ArenaBonus Bonus(int id) =>
		UnityEngine.Object.FindObjectsOfType<ArenaBonus>().First(a => a.gameObject.activeInHierarchy && a.bonus?.id == id);

	static string ClickBonus(int id) => "click " + Bonus(id).name;

	[Fact]
	public void BrowseShowsTabsPagesAndWhatTheBuyButtonDoes()
	{
		using var b = SignIn();
		// The shop button opens the shop and the hats tab fills the page. Item 1 of the page is
		// the cap.
		Shows("shopWindow/item1/labelObject/label: Кепка", "click shopButton", "click hatsButton");
		Assert.Contains("shopWindow/item3/labelObject/label: Корона", Screen());
		Assert.Contains("shopWindow/buyButton/label: Buy", Screen());   // item2, the helmet, is selected
		Shows("buyButton/label: Info", "click item3");   // the crown wants rank 2 and the cap
		Shows("buyButton/label: Wear", "click headsButton", "click item1");   // the default head is owned
		Shows("item1/labelObject/label: Пират", "click costumesButton");
		Shows("item1/labelObject/label: Добавить время", "click bonusesButton", "click legendaryButton");
		Shows("item1/labelObject/label: Большой мяч", "click specificButton");

		EngineHost.SetMouse(new Vector3(400, 300), true);   // a swipe to the left turns the page
		EngineHost.Frame();
		EngineHost.SetMouse(new Vector3(100, 300), false);
		// The short wait lets the page turn finish before the next page's first item is read. The
		// swipeLeft button then brings the first page back.
		Shows("item1/labelObject/label: Большой игрок", "wait 0.1");
		Shows("item1/labelObject/label: Большой мяч", "click swipeLeft");

		// Two clicks reach the end of the list, where downButton stops being usable and upButton
		// is enabled.
		Harness.Run("click downButton");
		Harness.Run("click downButton");
		Assert.False(Harness.Find("downButton").GetComponent<Button>().interactable);
		Assert.True(Harness.Find("upButton").GetComponent<Button>().interactable);
	}

	[Fact]
	public void BuyForGoldOrWithAKeyAndTheirErrors()
	{
		using var b = SignIn();
		// A new user has 1000 gold. The first costume costs more than that, while the cap costs
		// 200: 1000 − 200 leaves the 800 shown.
		Shows("exeptionText: Недостаточно золота", "click shopButton", "click costumesButton", "click item1", "click buyButton");
		Shows("gold: 800", "click hatsButton", "click item1", "click buyButton");
		// Id 10 is the cap; WearAnItemAndABonus wears the same id as the cap.
		Assert.Contains(10, Read(b, u => u.Bought));
		Shows("buyButton/label: Wear", "click item1");

		// Buy on an item whose conditions are unmet opens the info window with one line per
		// condition instead of buying.
		Shows("infoWindow/condition1/conditionText: Buy Кепка", "click item3", "click buyButton");   // the crown's conditions
		Assert.Contains("infoWindow/condition2/conditionText: Reach rank 2", Screen());
		// The info window buys with a key, and the user holds none until buyKeyButton buys one.
		Shows("exeptionText: Not enough keys", "click infoBuyButton");
		Shows("Куплено: Ключ разблокировки", "click buyKeyButton");
		Shows("buyButton/label: Info", "click item3");
		Harness.Run("click buyButton");
		Harness.Run("click infoBuyButton");
		Harness.Until(() => Read(b, u => u.Bought.Contains(12)));
		// Gold is still 800 and the key is gone, so the crown bought through the info window spent
		// the key, not gold.
		Assert.Equal((0, 800), Read(b, u => (u.Keys, u.Money)));
	}

	[Fact]
	public void InfoWindowAsksOnlyTheShownItemsConditions()
	{
		using var b = SignIn(u => u.Exp = 25);   // rank 1
		Shows("buyButton/label: Info", "click shopButton", "click hatsButton", "click item3");
		// Both of the crown's conditions are listed while it is the shown item.
		Shows("infoWindow/condition2/conditionText: Reach rank 2", "click buyButton");   // the crown: two conditions not met
		Harness.Run("click infoCloseButton");
		Shows("buyButton/label: Buy", "click headsButton", "click item3");   // the redhead wants rank 1
		// The redhead's window lists only its own met rank condition, with none of the crown's
		// left over. Because that condition is met, infoBuyButton offers Buy.
		Shows("infoWindow/condition1/conditionText: Reach rank 1", "click infoButton");
		Assert.Contains("infoBuyButton/label: Buy", Screen());
	}

	[Fact]
	public void WearAnItemAndABonus()
	{
		// Id 10 is the cap; id 1 is the bonus shown first on the bonuses tab.
		using var b = SignIn(u => u.Bought.AddRange(new[] { 10, 1 }));
		Shows("buyButton/label: Wear", "click shopButton", "click hatsButton", "click item1");
		Harness.Run("click buyButton");
		// The preview sprite changes as soon as Wear is clicked, so it is checked at once, while
		// the backend's Weared list has to be waited for.
		Assert.Equal("1010", ShopController.instance.GC.hat.sprite.name);   // the cap on the preview
		Harness.Until(() => Read(b, u => u.Weared.Contains(10)));

		Shows("item1/labelObject/label: Большой мяч", "click bonusesButton", "click item1");
		Harness.Run("click wearButton");
		Harness.Until(() => Read(b, u => u.WearedBonuses.SequenceEqual(new[] { 1 })));
		// Worn bonus ids are also kept under "bonuses" in PlayerPrefs, each followed by a comma:
		// [1] gives "1,".
		Assert.Equal("1,", PlayerPrefs.GetString("bonuses"));
	}

	[Fact]
	public void SavedWearsKeepOnlyTheCostumeOnceOneIsWorn()
	{
		using var b = SignIn(u => u.Bought.AddRange(new[] { 10, 30, 80, 81, 82 }));
		var gc = ShopController.instance.GC;
		Shows("buyButton/label: Wear", "click shopButton", "click hatsButton", "click item1");
		Harness.Run("click buyButton");
		Shows("buyButton/label: Wear", "click masksButton", "click item1");
		Harness.Run("click buyButton");
		gc.SaveWears();
		// Each CheckWears follows a SaveWears and is compared with the set just saved. Here it
		// holds the two ids bought and worn in this test, 10 and 30, among five slots.
		Assert.Equal(new[] { 10, 18, 30, 53, 70 }, gc.CheckWears());
		Shows("buyButton/label: Wear", "click costumesButton", "click item1");
		Harness.Run("click buyButton");
		gc.SaveWears();
		// Once the costume is worn, the saved set keeps only 80, 81 and 82, with 0 in the slots
		// that held 10 and 30.
		Assert.Equal(new[] { 0, 80, 0, 81, 82 }, gc.CheckWears());
	}

	[Fact]
	public void AFailedRequestTakesTheWaitScreenDown()
	{
		using var b = SignIn();
		Shows("buyButton/label: Buy", "click shopButton", "click hatsButton", "click item1");
		// Nothing listens on a fresh free port, so the buy request fails.
		SingInManager.url = "http://127.0.0.1:" + Harness.FreePort() + "/api";   // the backend can't be reached
		Harness.Run("click buyButton");
		Harness.Idle();
		// After the failure the gold still reads 1000 and the screen can be read again.
		Assert.Contains("gold: 1000", Screen());
	}

	// ShopController.slotsCount: up to 2 slots all specific; from 3 on, 3 specific and the rest legendary.
	[Fact]
	public void BuySlotUnlocksSpecificThenLegendarySlots()
	{
		using var b = SignIn(u => { u.Slots = 2; u.Money = 2000; u.Bought.Add(7); });
		// One letter per slot: L where the lock image is enabled, - where the slot is open.
		string Locks() => string.Concat(ShopController.instance.slots.Select(x => x.lockImage.enabled ? "L" : "-"));
		Shows("gold: 2000", "click shopButton", "click slotsButton");
		Assert.Equal("--LLLL", Locks());
		// A slot costs 1000 gold here: 2000 → 1000, and a third slot opens.
		Shows("gold: 1000", "click buySlotButton");
		Assert.Equal("---LLL", Locks());

		Harness.Run("click arenaButton");
		Harness.Run("click changeTypeButton");
		// At three slots all are specific, so selecting the legendary bonus 7 is refused.
		Shows("exeptionText: Нет доступных легендарных слотов", ClickBonus(7));
		Shows("gold: 0", "click buySlotButton");
		// After the fourth slot (1000 → 0 gold) the backend counts 4 slots while the lock row
		// still reads ---LLL, and bonus 7 can now be selected.
		Assert.Equal((4, "---LLL"), (Read(b, u => u.Slots), Locks()));
		Harness.Run(ClickBonus(7));
		Assert.True(Bonus(7).selectedObj.activeSelf);
	}

	[Fact]
	public void ArenaSelectsBuysAndConfirmsBonuses()
	{
		using var b = SignIn(u => { u.Money = 150; u.Bought.Add(1); });
		Shows("gold: 150", "click arenaButton");
		Harness.Run(ClickBonus(1));
		Assert.True(Bonus(1).selectedObj.activeSelf);
		// Selecting a bonus the user does not own buys it on the spot.
		Shows("gold: 50", ClickBonus(2));   // bought for 100; one specific slot, so it takes the place of bonus 1
		Assert.Equal((false, true), (Bonus(1).selectedObj.activeSelf, Bonus(2).selectedObj.activeSelf));
		Harness.Run("click confirmSetButton");
		// confirmSetButton sends the selection; the backend's WearedBonuses holds only bonus 2
		// once it arrives.
		Harness.Until(() => Read(b, u => u.WearedBonuses.SequenceEqual(new[] { 2 })));
		Assert.Equal("2,", PlayerPrefs.GetString("bonuses"));
		Shows("exeptionText: Недостаточно золота", ClickBonus(3));   // it costs 150
		// The refused buy changes neither the selection nor the stored bonuses.
		Assert.Equal((false, true, "2,"), (Bonus(3).selectedObj.activeSelf, Bonus(2).selectedObj.activeSelf, PlayerPrefs.GetString("bonuses")));
	}

	[Fact]
	public void ArenaShowsMoreBonusesOfTheOtherTypeThanItHasRows()
	{
		using var b = SignIn();
		ShopController.instance.wears.FindAll(w => w.isBonus).ForEach(w => w.isLegendary = true);   // a catalog of 9 legendary bonuses, 6 rows
		Harness.Run("click arenaButton");
		Harness.Run("click changeTypeButton");
		// All nine legendary bonuses are shown, three more than the rows the arena has.
		Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<ArenaBonus>().Count(a => a.gameObject.activeInHierarchy));
	}

	[Fact]
	public void WheelShowsTheSectorsPrizeOrTheItemWon()
	{
		using var b = SignIn();
		lock (b.Store)
			b.Store.Random = new System.Random(53);   // sector 4, then sector 3 (an item)
		Shows("prizeLabel: Вы выиграли 300 золота!", "click wheelButton", "click freeSpinButton");
		var donate = Harness.Find("donateSpinButton").GetComponent<Button>();
		// The donate button is waited for before the prize window is closed, so the paid spin
		// starts only after the free one has finished.
		Harness.Until(() => donate.interactable);
		Harness.Run("click prizeOkButton");
		Harness.Run("click donateSpinButton");
		// Gems reaching 0 marks the paid spin as taken on the backend.
		Harness.Until(() => Read(b, u => u.Gems == 0));
		// The won item is the last id the backend added to Bought, looked up in the catalog for
		// its label.
		Shows("prizeLabel: Вы выиграли " + ShopController.instance.FindWearById(Read(b, u => u.Bought.Last())).label_ru + "!");
		// 1000 starting gold plus the 300 from the first spin gives 1300; the item prize adds no
		// gold.
		Assert.Equal(1300, Read(b, u => u.Money));
	}

	[Fact]
	public void FreeSpinTakenSinceTheSignInShowsTheServersErrorAndNoPrize()
	{
		using var b = SignIn();
		lock (b.Store) b.Store.Users[0].FreeFortuneDay = DateTime.Today;   // spun on another device
		Shows("exeptionText: Бесплатное вращение уже использовано", "click wheelButton", "click freeSpinButton");
		// GameObject.Find returns only active objects, so null means the prize window is not
		// shown.
		Assert.Null(GameObject.Find("prizeWindow"));
		// The refused free spin leaves the paid spin available.
		Assert.True(Harness.Find("donateSpinButton").GetComponent<Button>().interactable);
	}

	[Fact]
	public void DonateSpinWithTooFewGems()
	{
		// 50 gems are too few for a paid spin.
		using var b = SignIn(u => u.Gems = 50);
		Shows("exeptionText: Не хватает кристаллов!", "click wheelButton", "click donateSpinButton");
	}
}
