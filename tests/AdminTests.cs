// The admin tool (host's Admin scene) against the backend stand-in: catalog, prices, news, version.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The code's "C:/work/..." paths are relative on this machine: each run gets a fresh working directory.
public static class WorkDir
{
	/// <summary>
	/// Place joins this prefix with "Ball_Data/Data.json" in the test below, so the copied file
	/// lands where the admin tool reads its catalog inside Run's fresh directory.
	/// </summary>
	public const string Builds = "C:/work/football/source/Balls with the Bolt/Builds/";

	/// <summary>
	/// Every step of body runs inside a new temporary current directory. The finally block restores
	/// the old directory before deleting the temporary one recursively, because until then the
	/// temporary one is still current, and it cleans up even when an assertion in body throws.
	/// </summary>
	public static void Run(Action body)
	{
		var old = Directory.GetCurrentDirectory();
		var dir = Directory.CreateTempSubdirectory().FullName;
		Directory.SetCurrentDirectory(dir);
		try { body(); }
		finally { Directory.SetCurrentDirectory(old); Directory.Delete(dir, true); }
	}

	public static void Place(string source, string target)
	{
		// Creates the missing parent folders first. File.Copy does not overwrite, so placing the
		// same target twice in one Run throws.
		Directory.CreateDirectory(Path.GetDirectoryName(target));
		File.Copy(source, target);
	}
}

public class AdminTests
{
	/// <summary>
	/// Blocks on the GET with .Result, then returns response.data. A reply without those properties
	/// throws instead of returning an empty element.
	/// </summary>
	static JsonElement Get(string url) =>
		JsonDocument.Parse(new HttpClient().GetStringAsync(url).Result).RootElement.GetProperty("response").GetProperty("data");

	[Fact]
	public void AdminLoadsCatalogChangesPriceSendsNewsAndVersion()
	{
		// The backend listens on this port, read back from the URL. Its second port comes from
		// another free-port lookup.
		string url = "http://127.0.0.1:" + Harness.FreePort() + "/api";
		using var backend = Backend.Start(new Uri(url).Port, Harness.FreePort());
		WorkDir.Run(() =>
		{
			WorkDir.Place(Path.Combine(AppContext.BaseDirectory, "Resources/Data.json"), WorkDir.Builds + "Ball_Data/Data.json");
			Harness.ResetEngine();
			Host.Start("admin", url);
			// One frame after the click, the screen dump must list the loaded catalog's item 5.
			Harness.Run("click load");
			EngineHost.Frame();
			Assert.Contains("Canvas/Admin/content/item5/id: ID 5", Harness.Run("screen"));

			var admin = Harness.Find("Admin").GetComponent<AdminAppUiController>();
			// Typing one price queues exactly one item in itemsToSend.
			Harness.Run("type Canvas/Admin/content/item5/price 777");
			Assert.Single(admin.itemsToSend);
			Harness.Run("click itemsButton");
			// The store is read under its lock here, as in every other access in these tests.
			Harness.Until(() => { lock (backend.Store) return backend.Store.Item(5).price == 777; });
			var prices = Get(url + "/updateshop").GetProperty("items").EnumerateArray().ToDictionary(i => i.GetProperty("id").GetInt32(), i => i.GetProperty("price").GetInt32());
			// Only the typed item changes: item 5 now costs 777 while item 1 keeps 100.
			Assert.Equal((777, 100), (prices[5], prices[1]));

			// The news button stays disabled until a text and a type are given, and the type "x"
			// still leaves it disabled; "2" enables it.
			Assert.False(admin.newsButton.interactable);
			Harness.Run("type newsText Турнир в субботу");
			Harness.Run("type newsType x");
			Assert.False(admin.newsButton.interactable);
			Harness.Run("type newsType 2");
			Assert.True(admin.newsButton.interactable);
			Harness.Run("click newsButton");
			Harness.Until(() => { lock (backend.Store) return backend.Store.News.Count == 1; });
			BackendUser user;
			// The stored news is read back through /tokenlogin, so a user is added to get a token.
			lock (backend.Store) user = backend.Store.AddUser("reader", "secret1");
			var news = Get(url + "/tokenlogin?token=" + user.Token).GetProperty("news")[0];
			Assert.Equal("2 Турнир в субботу", news.GetProperty("type").GetInt32() + " " + news.GetProperty("text").GetString());

			// A version of 0 keeps the button disabled.
			Harness.Run("type version 0");
			Assert.False(admin.versionButton.interactable);
			Harness.Run("type version 3");
			string logged = null;
			// The handler keeps only the last logged message, which the click must make "3".
			Application.logMessageReceived += (m, s, t) => logged = m;
			Harness.Run("click versionButton");
			Assert.Equal("3", logged);
		});
	}

	[Fact]
	public void AdminLoadsTheCatalogFromItsDataPathOnAnyMachine()
	{
		// Port 1 has no backend. Setting dataPath directly to the test output's Data.json loads
		// the catalog without the Builds folder or WorkDir.
		Harness.ResetEngine();
		Host.Start("admin", "http://127.0.0.1:1/api");
		Harness.Find("Admin").GetComponent<AdminAppUiController>().dataPath = Path.Combine(AppContext.BaseDirectory, "Resources/Data.json");
		Harness.Run("click load");
		EngineHost.Frame();
		Assert.Contains("Canvas/Admin/content/item5/id: ID 5", Harness.Run("screen"));
	}
}
