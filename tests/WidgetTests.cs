// Windows and small widgets, TextBuilder, catalog tools (ShopController) and decorations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Most tests reset the engine and build their objects with Kit, so each starts from an empty
/// scene.
/// </summary>
public class WidgetTests
{
	[Fact]
	public void WindowControllerStacksWindowsAndToggleButtonsKeepOneDown()
	{
		Harness.ResetEngine();
		var wc = Kit.Add<WindowController>("windows", null);
		var shop = Kit.Obj("shop", null, typeof(Window)).GetComponent<Window>();
		var info = Kit.Obj("info", shop.transform);
		var shown = Kit.Obj("shown", null);
		var hidden = Kit.Obj("hidden", null);
		Kit.Hide(shop.gameObject, shown);
		shop.visibleObjects = new List<GameObject> { shown };
		shop.HiddenObjects = new List<GameObject> { hidden };
		// Opening the shop activates its visibleObjects and deactivates its HiddenObjects.
		wc.OpenWindow(shop.gameObject);
		wc.OpenWindow(info);
		Assert.True(shown.activeSelf && !hidden.activeSelf && info.activeInHierarchy);
		wc.OpenWindow(shop.gameObject);   // back to an open window: the ones above it close
		Assert.Equal(new[] { shop.gameObject }, wc.openedWindows);
		Assert.False(info.activeSelf);
		wc.OpenWindowWithChild(info, Kit.Obj("child", info.transform));
		// Closing the shop with its children empties the whole stack.
		wc.CloseWindowAndChilds(shop.gameObject);
		Assert.Empty(wc.openedWindows);
		wc.OpenWindow(info);
		wc.OpenWindowWithCloseLast(shown);
		wc.CLoseLastWindow();
		// After OpenWindowWithCloseLast and then CLoseLastWindow, neither window is active.
		Assert.False(shown.activeSelf || info.activeSelf);

		var toggles = Enumerable.Range(0, 3).Select(i => Kit.Obj("tab" + i, null, typeof(Button), typeof(ToggleButtons)).GetComponent<ToggleButtons>()).ToList();
		// Each toggle's buttons list holds the other two.
		toggles.ForEach(t => t.buttons = toggles.Where(o => o != t).ToList());
		toggles[0].Click();
		toggles[1].Click();
		// The clicked toggle is made non-interactable and the others are re-enabled, so only tab1
		// stays down.
		Assert.Equal(new[] { true, false, true }, toggles.Select(t => t.GetComponent<Button>().interactable));
	}

	[Fact]
	public void WaitingWarnsAfter15SecondsAndReloadsMenu()
	{
		Harness.ResetEngine();
		var wait = Kit.Wire(Kit.Add<Waiting>("waitScreen", null));
		wait.warning.SetActive(false);
		wait.SetActive(true);
		EngineHost.RunFor(10);
		wait.SetActive(false);   // answered in time
		wait.SetActive(true);
		// The earlier 10 s does not count: after turning off and on again, 14.9 s is still short
		// of the warning.
		EngineHost.RunFor(14.9f);
		Assert.False(wait.warning.activeSelf);
		// 14.9 + 0.2 = 15.1 s passes the 15 s mark.
		EngineHost.RunFor(0.2f);
		Assert.True(wait.warning.activeSelf);
		string loaded = null;
		// SceneBuilder records the scene name instead of loading it; the reload takes effect on
		// the next frame.
		EngineHost.SceneBuilder = name => loaded = name;
		wait.ReloadApp();
		EngineHost.Frame();
		Assert.Equal("Menu", loaded);
	}

	[Fact]
	public void SmallWidgetsShowWhatTheyAreGiven()
	{
		Harness.ResetEngine();
		// Init loads the localized texts that the widgets below format.
		LocManager.Init();
		var sprites = Enumerable.Range(0, 3).Select(_ => new Sprite()).ToArray();
		var error = Kit.Wire(Kit.Obj("exeption", null, typeof(Animator), typeof(ExeptionWindow)).GetComponent<ExeptionWindow>());
		var request = Kit.Wire(Kit.Add<RequestWindow>("request", null));
		var friend = Kit.Wire(Kit.Add<Friend>("friend", null));
		var day = Kit.Wire(Kit.Add<LoginDay>("day", null));
		var news = Kit.Wire(Kit.Add<News>("news", null));
		var condition = Kit.Wire(Kit.Add<ItemCondition>("condition", null));
		friend.statusIcons = news.typeSprites = sprites.ToList();
		day.backs = sprites;
		// One frame lets the new components start before they are used.
		EngineHost.Frame();

		UIController.callError("Нет связи");
		Assert.Equal("Нет связи", error.exeptionText.text);
		// The animator is rebound before the Show trigger, so the error window plays its show
		// animation from the start.
		Assert.Equal(new[] { "Rebind()", "SetTrigger(Show)" }, error.GetComponent<Animator>().calls);
		request.SetActiveWindow(false);
		request.SetRejectText("Bob");
		Assert.True(request.requestRejectedText.gameObject.activeSelf && !request.answerWaitText.gameObject.activeSelf);
		Assert.Equal("Игрок Bob отклонил матч", request.requestRejectedText.text);
		friend.ChangeStatus(true);
		friend.ButtonActive(false);
		// Online status picks statusIcons[1].
		Assert.Same(sprites[1], friend.friendStatus.sprite);
		Assert.False(friend.friendlyMatch.interactable);
		day.SetDayActive();
		Assert.Same(sprites[1], day.dayBack.sprite);
		news.SetNewsInfo(3, "Новости", "Турнир");
		// News type 3 picks typeSprites[2], so types count from 1.
		Assert.Same(sprites[2], news.newsType.sprite);

		condition.Init(5, false, null);
		Assert.Equal("Reach rank 5", condition.conditionText.text);
		condition.Init(0, true, new ShopController.Wear { label_ru = "Шапка", hair = sprites[0] });
		Assert.Equal("Buy Шапка", condition.conditionText.text);
		// A met condition shows the complete sprite and, for an item with hair, its hair image.
		Assert.Same(condition.complete, condition.conditionStatus.sprite);
		Assert.True(condition.conditionHairImage.enabled);
		condition.Init(0, true, new ShopController.Wear { costumeId = 2 });
		// A condition on a costume item hides itself.
		Assert.False(condition.gameObject.activeSelf);
	}

	static string Repo(string path)
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		// Walks up from the test output directory until the path exists there.
		while (!File.Exists(Path.Combine(dir.FullName, path)))
			dir = dir.Parent;
		return Path.Combine(dir.FullName, path);
	}

	[Fact]
	public void TextBuilderWritesASentenceFromChatFile()
	{
		WorkDir.Run(() =>
		{
			// chat.txt is copied into the builds folder that TextBuilder reads.
			WorkDir.Place(Repo("src/Builds/chat.txt"), WorkDir.Builds + "chat.txt");
			Harness.ResetEngine();
			string said = null;
			// Only the last logged message is kept, which is the sentence TextBuilder logs on
			// start.
			Application.logMessageReceived += (m, s, t) => said = m;
			var builder = Kit.Add<TextBuilder>("chat", null);
			EngineHost.Frame();
			Assert.EndsWith(". ", said);
			// [..^2] drops the trailing ". " before splitting: 101 words, the first from three
			// openers, and every word found in builder.result.
			var words = said[..^2].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(101, words.Length);
			Assert.Contains(words[0], new[] { "Привет", "Кто", "Я" });
			Assert.All(words, w => Assert.Contains(builder.result, r => r.word == w));
		});
	}

	[Fact]
	public void CatalogToolsFindSplitBonusesAndSaveJson()
	{
		WorkDir.Run(() =>
		{
			// ToJson writes C:/work/Data.json, so the folder is made first inside the work
			// directory.
			Directory.CreateDirectory("C:/work");
			Harness.ResetEngine();
			var shop = Kit.Add<ShopController>("shop", null);
			shop.wears = JsonUtility.FromJson<ShopController.ListHolder>(Resources.Load<TextAsset>("Data").text).wears;
			shop.wrs = new ShopController.ListHolder();   // Unity's serializer holds one
			int count = shop.wears.Count, bonuses = shop.wears.Count(w => w.isBonus);
			shop.searchType = 6;
			shop.Search();
			// Search keeps the type-6 items in catalog order.
			Assert.Equal(shop.wears.Where(w => w.type == 6), shop.foundWears);

			shop.SetParameters();
			// SetParameters appends one copy of each bonus and marks the originals legendary. The
			// first copy gets id count + 1, bonusId 1 and is not legendary.
			Assert.Equal(count + bonuses, shop.wears.Count);
			Assert.All(shop.wears.Take(count).Where(w => w.isBonus), w => Assert.True(w.isLegendary));
			var copy = shop.wears[count];
			Assert.Equal((count + 1, true, false, 1), (copy.id, copy.isBonus, copy.isLegendary, copy.bonusId));

			shop.ToJson();
			var saved = JsonUtility.FromJson<ShopController.ListHolder>(File.ReadAllText("C:/work/Data.json"));
			// The saved file holds the same ids in the same order.
			Assert.Equal(shop.wears.Select(w => w.id), saved.wears.Select(w => w.id));
		});
	}

	[Fact]
	public void DecorationsMoveFlipAndHide()
	{
		Harness.ResetEngine();
		var cloud = Kit.Add<RandomMoving>("cloud", null);
		var poi = Kit.Obj("poi", null).transform;
		poi.localPosition = new Vector3(100, 50);
		var bird = Kit.Add<RandomMoving>("bird", null);
		// Only the bird has a point of interest, at (100, 50).
		bird.pointOfInterest = poi;
		var card = Kit.Obj("card", null);
		var first = Kit.Add<Image>("first", card.transform);
		var second = Kit.Add<Image>("second", card.transform);
		var flip = card.AddComponent<testFlip>();
		flip.firstImage = first;
		flip.secondImage = second;
		EngineHost.Frame();

		Assert.True(Mathf.Abs(cloud.randomPosition.x) <= 180 && Mathf.Abs(cloud.randomPosition.y) <= 180);   // a quarter of the 720 px screen
		// The bird's target lies 120 px from the point of interest, to three decimal places.
		Assert.Equal(120, Vector2.Distance(bird.randomPosition, poi.localPosition), 3);
		var gap = Vector2.Distance(cloud.transform.localPosition, cloud.randomPosition);
		EngineHost.Frame();
		// One frame brings the cloud closer to its target, unless it was already within 10 px.
		Assert.True(Vector2.Distance(cloud.transform.localPosition, cloud.randomPosition) < gap || gap < 10);

		Assert.NotEqual(Quaternion.identity, second.transform.localRotation);
		// The flip starts with the second image turned and the first flat.
		Assert.Equal(Quaternion.identity, first.transform.localRotation);
		EngineHost.RunFrames(31);   // a quarter turn takes a second
		// After the quarter turn the second image moves to sibling index 0 and the first starts to
		// turn.
		Assert.Equal(0, second.transform.GetSiblingIndex());
		Assert.NotEqual(Quaternion.identity, first.transform.localRotation);

		var sprite = Kit.Obj("sprite", null, typeof(SpriteRenderer), typeof(Animator), typeof(VisibleChecker));
		// SendMessage calls the visibility hooks directly; the object stays active while its
		// animator stops.
		sprite.SendMessage("OnBecameInvisible");
		Assert.True(sprite.activeSelf && !sprite.GetComponent<Animator>().enabled);   // its renderer still reports visibility
		sprite.SendMessage("OnBecameVisible");
		Assert.True(sprite.GetComponent<Animator>().enabled);
	}
}
