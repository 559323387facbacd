// The client's start through the host's Preloader and Menu scenes.
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void PreloaderOpensMenuWithLocalizedTextsAndAutorisation()
	{
		// Nothing answers on port 1; the test needs only the scenes and the Russian texts, not the
		// backend.
		Harness.StartClient("http://127.0.0.1:1/api", SystemLanguage.Russian);
		Harness.Until(() => GameObject.Find("Autorisation") != null);
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Contains("Canvas/UI/Autorisation/title: Вход", Harness.Run("screen"));
	}

	[Fact]
	public void MissingLocalizationStaysOnPreloader()
	{
		var file = Path.Combine(System.AppContext.BaseDirectory, "Resources/Localization/localization.json");
		// The localization file is moved aside; finally moves it back even when an assert fails,
		// so later tests find it.
		File.Move(file, file + ".off");
		try
		{
			Harness.StartClient("http://127.0.0.1:1/api");
			// Thirty frames pass without the UI appearing, and the parse error flag stays set.
			EngineHost.RunFrames(30);
			Assert.True(LocManager.isErrorParce);
			Assert.NotNull(GameObject.Find("Preloader"));
			Assert.Null(GameObject.Find("UI"));
		}
		finally
		{
			File.Move(file + ".off", file);
		}
	}
}
